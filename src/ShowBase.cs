using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One side's panel of the pre-match screen: model root, name, rank, record and bars.
/// </summary>
[Serializable]
public class ShowBase
{
    public RoundSide side;
    public Transform root;
    public Text txtName;
    public Text txtRank;
    public Text txtWin;
    public Text txtLose;
    public Image imgHp;
    public Image imgDamage;
}
