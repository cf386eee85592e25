/*
 * Shows a unit's name, its current hit points and a fill bar, skipping any UI element left
 * unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class LblHp : MonoBehaviour {

    [SerializeField]
    Image imgValue;
    [SerializeField]
    Text txtName, txtHp;

    public void Display(string name, float current, float max) {
        if (txtName != null && name != null) {
            txtName.text = name.ToUpper();
        }
        if (txtHp != null) {
            txtHp.text = current.ToString();
        }
        if (imgValue != null) {
            // A current of 30 against a max of 120 fills a quarter of the bar.
            imgValue.fillAmount = current / max;
        }
    }
}
