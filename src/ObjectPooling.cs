using UnityEngine;

/// <summary>
/// Marks an instance of a pooled prefab; Return puts it back, inactive, under its pool's parent.
/// </summary>
public class ObjectPooling : MonoBehaviour
{
    [SerializeField] private string path;
    [SerializeField] private Transform parent;

    public void Init(Transform parent, string path)
    {
        this.parent = parent;
        this.path = path;
    }

    public void Return()
    {
        gameObject.SetActive(false);
        transform.SetParent(parent, true);
    }

    public bool IsFree(string path)
    {
        return !gameObject.activeSelf && this.path == path && transform.parent == parent;
    }
}
