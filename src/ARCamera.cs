/*
 * Builds a fresh ARCore session each time this object is enabled, and switches the scene's main
 * camera between AR and a tagged cinemachine rig. OnEnable destroys the ARKit objects, creates the
 * session, then calls SetARMode(true). SetARMode(false) deactivates this object, which runs
 * OnDisable and destroys that session. The first enabled instance becomes the static instance.
 */
using GoogleARCore;
using UnityEngine;

public class ARCamera : MonoBehaviour
{
    public GameObject[] ARKit;
    public GameObject ARCoreDevicePrefab;
    public Camera ARMainCamera;
    public Camera inverseTransformCamera;
    public bool isARMode;
    public static ARCamera instance;

    GameObject cinemachine;
    ARCoreSession session;

    private void OnEnable() 
    {
        if (ARHitSpawner.instance != null)
        {
            ARHitSpawner.instance.enabled=true;
        }

        for (int i = 0; i < ARKit.Length; i++)
        {
            if(ARKit[i] != null)
                Destroy(ARKit[i]);
        }

        // The session must exist first: it supplies ARMainCamera, which SetARMode uses when
        // inverseTransformCamera is unset.
        ResetSession();
        SetARMode(true);


        if (instance == null)
            instance = this;
    }


    private void OnDisable()
    {
        UIManager.instance.ARMode = false;

        if (session != null)
        {
            Debug.Log("Destroying session");
            session.enabled = false;

            Destroy(session.gameObject);
        }
    }

    private void OnDestroy()
    {
        UIManager.instance.ARMode = false;

        if (session != null)
        {
            Debug.Log("Destroying session");
            session.enabled = false;

            Destroy(session.gameObject);
        }
    }

    public void ResetSession()
    {
        ARUtilities.DestroyPlanes();

        Debug.Log("Destroyed Planes");

        ARCoreResetSession();
    }

    /// <summary>
    /// Instantiates the device prefab at the origin under this object, enables its ARCoreSession,
    /// and takes the first Camera among its children as ARMainCamera.
    /// </summary>
    void ARCoreResetSession()
    {
        GameObject arCore = Instantiate(ARCoreDevicePrefab, Vector3.zero, Quaternion.identity);
        Debug.Log(arCore);
        session = arCore.GetComponent<ARCoreSession>();
        Debug.Log(session);
        arCore.transform.SetParent(transform);
        session.enabled = true;
        Debug.Log("Session enabled");
        ARMainCamera = session.GetComponentInChildren<Camera>();
        Debug.Log("Setted Main Camera");
    }

    public void SetARMode(bool arMode)
    {
        isARMode=arMode;

        if(!cinemachine)
        {
            // Found once and cached. Without the tag, the object of the current
            // UIManager.mainCamera is used, which works only because this runs before mainCamera
            // is reassigned below.
            cinemachine = GameObject.FindGameObjectWithTag("Cinemachine");

            if(!cinemachine)
                cinemachine=UIManager.mainCamera.gameObject;
        }

        if (arMode)
        {
            UIManager.mainCamera = inverseTransformCamera == null ? ARMainCamera : inverseTransformCamera;
            cinemachine.SetActive(false);
            gameObject.SetActive(true);
        }
        else
        {
            UIManager.mainCamera = cinemachine.GetComponentInChildren<Camera>();
            cinemachine.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
