/*
 * Keeps a separate body model following this object: swapping in a prefab destroys the old
 * instance, and each physics step copies position and a tilt-adjusted rotation onto the body.
 */
using UnityEngine;

public class Lure : MonoBehaviour {
    public delegate void OnChangeBody();
    public Transform body;
    public GameObject p_body;
    private Transform tr;
    private OnChangeBody onChangeBody;
    private void Awake() {
        this.tr = transform;
    }

    private void Start() {
    }

    public void ChangeBody(string prefabName) {
        print("lure name : " + prefabName + ", " + prefabName.ToLower());
        // The prefab is looked up in the prefab bundle by the lowercased name, then installed
        // through ChangeBody().
        this.p_body = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, prefabName.ToLower());
        this.ChangeBody();
    }

    public void ChangeBody() {
        if (this.body) {
            Object.Destroy(this.body.gameObject);
        }
        if (tr == null) print("tr null");
        // The body is created without a parent, so FixedUpdate has to move it.
        this.body = Object.Instantiate(this.p_body).transform;
        this.body.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        if (this.onChangeBody != null) {
            this.onChangeBody();
        }
    }

    private void FixedUpdate() {
        if (!this.body) {
            return;
        }
        this.body.position = tr.position;
        Vector3 vector = tr.InverseTransformDirection(Vector3.up);
        // A local-up y of 1 gives t = 0 and removes the yaw, and y = 0.5 halves it (a yaw of 90
        // becomes 45); Lerp clamps, so y ≤ 0 keeps the full yaw.
        float t = Mathf.Lerp(1f, 0f, vector.y);
        this.body.rotation = Quaternion.Euler(tr.eulerAngles.x, tr.eulerAngles.y * t, tr.eulerAngles.z);
    }

    public void DestroyLure() {
        if (this.body)
            Object.Destroy(this.body.gameObject);
    }

    public void SetOnChangeBody(OnChangeBody onChangeBody) {
        this.onChangeBody = onChangeBody;
    }
}
