using UnityEngine;

public class FollowUITarget : MonoBehaviour
{
    public GameObject target;
    public Vector3 offset;

    private RectTransform rect;

    // Start is called before the first frame update
    void Start()
    {
        rect = this.GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        this.transform.position = UIManager.mainCamera.WorldToScreenPoint(target.transform.position + offset);
    }

    public void DestroyElement()
    {
        Destroy(gameObject);
    }
}
