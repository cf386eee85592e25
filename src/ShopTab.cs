using System;
using UnityEngine.UI;

/// <summary>
/// A shop tab button and the outfit slot it lists.
/// </summary>
[Serializable]
public class ShopTab
{
    public Button btn;
    public Atlas Atlas;
}
