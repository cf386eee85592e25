using UnityEngine;

/// <summary>
/// Dialog root: every dialog is a child of this transform, the top one last. The back key goes to
/// the top dialog that is cancelable.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }

        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Dialog dialog = transform.GetChild(i).GetComponent<Dialog>();
            if (dialog.IsNull() || !dialog.gameObject.activeSelf || !dialog.Cancelable)
            {
                continue;
            }
            dialog.OnBackPressed();
            return;
        }
    }

    public T CreateDialog<T>() where T : Dialog<T>
    {
        GameObject prefab = Resources.Load<GameObject>("Prefab/UI/Dialog/" + typeof(T).Name);
        if (prefab == null)
        {
            return null;
        }
        return Instantiate(prefab, transform).GetComponent<T>();
    }

    public void OpenDialog(Dialog dialog)
    {
        if (dialog.IsNull())
        {
            return;
        }
        // Keeps the order creation made: a dialog opened while this one was created stays above it.
        dialog.OnDialogBecameVisible();
    }

    public void CloseDialog(Dialog dialog)
    {
        if (dialog.DestroyWhenClosed)
        {
            Destroy(dialog.gameObject);
        }
        else
        {
            dialog.gameObject.SetActive(false);
        }
    }
}
