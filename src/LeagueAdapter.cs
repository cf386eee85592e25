/*
 * Fills one league-table row with a team's stats. While enabled, it listens to the static
 * Eventon<Dialog> event and returns the row to its pool for the league dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeagueAdapter : MonoBehaviour {

    ObjectPooling mPooling;
    [SerializeField]
    Image imgDot;
    [SerializeField]
    Text txtRank, txtName, txtMatch, txtWin, txtLose, txtPoint;

    ObjectPooling Pooling {
        get {
            // Looks up ObjectPooling lazily and caches it. A row without one gets null and is
            // never returned.
            if (mPooling == null && GetComponent<ObjectPooling>()) {
                mPooling = GetComponent<ObjectPooling>();
            }
            return mPooling;
        }
    }

    void OnEnable() {
        Eventon<Dialog>.EventStatic += OnDialogClose;
    }
    void OnDisable() {
        Eventon<Dialog>.EventStatic -= OnDialogClose;
    }
    void OnDialogClose(Dialog param) {
        // Only the Dialog<UILeage> instance triggers the return, and other dialogs leave the row
        // alone.
        if (param.Equals(Dialog<UILeage>.Instance) && Pooling != null) {
            Pooling.Return();
        }
    }
    public void Display(string name, int rank, int match, int win, int lose, int point, bool isPlayer)
    {
        if (txtName != null) {
            txtName.text = name.ToUpper();
        }
        if (txtRank != null) {
            txtRank.text = rank.ToString();
        }
        if (txtMatch != null)
        {
            txtMatch.text = match.ToString();
        }
        if (txtWin != null)
        {
            txtWin.text = win.ToString();
        }
        if (txtLose != null)
        {
            txtLose.text = lose.ToString();
        }
        if (txtPoint != null) {
            txtPoint.text = point.ToString();
        }
        if (imgDot != null) {
            // The dot shows only on the player's row.
            imgDot.gameObject.SetActive(isPlayer);
        }
    }
}
