/*
 * Owns an ARCore session and switches the UI's main camera between AR and a tagged cinemachine
 * rig. Awake destroys every ARKit object. ResetSession clears the plane visualizers and rebuilds
 * the session in a coroutine.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using GoogleARCore;

public class ARTools : MonoBehaviour
{
    public GameObject[] ARKit;
    public GameObject ARCoreDevicePrefab;
    public Camera ARMainCamera;
    public Camera inverseTransformCamera;
    public bool isARMode;

    GameObject cinemachine;

    ARCoreSession session;

    private void Awake() 
    {
        for (int i = 0; i < ARKit.Length; i++)
        {
            Destroy(ARKit[i]);
        }
    }

    public void ResetSession()
    {
        GameObject[] planes=GameObject.FindGameObjectsWithTag("Plane Visualizer");

        for (int i = planes.Length-1; i >= 0; i--)
        {
            Destroy(planes[i]);
        }
        
        StartCoroutine(ARCoreResetSession());
    }

    IEnumerator ARCoreResetSession()
    {
        if (session != null)
        {
            session.enabled = false;
            Destroy(session.gameObject);
        }

        // Destroy is deferred, so the new session is made only after waiting for the end of the
        // frame. Until then, ARMainCamera still refers to the old camera.
        yield return new WaitForEndOfFrame();
        session = Instantiate(ARCoreDevicePrefab, Vector3.zero, Quaternion.identity).GetComponent<ARCoreSession>();
        session.transform.SetParent(transform);
        session.enabled = true;
        ARMainCamera = session.GetComponentInChildren<Camera>();
    }

    public void SetARMode(bool arMode)
    {
        isARMode=arMode;

        if(!cinemachine)
        {
            cinemachine = GameObject.FindGameObjectWithTag("Cinemachine");
        }

        if (!ARMainCamera)
        {
            // With no session camera yet, takes the first Camera found under the ARKit objects.
            ARMainCamera=ARKit.ToList().Find(ar => ar.GetComponentInChildren<Camera>()!=null).GetComponentInChildren<Camera>();
        }
        
        if(arMode)
        {   
            UIManager.mainCamera=inverseTransformCamera;
            cinemachine.SetActive(false);
            gameObject.SetActive(true);
        }
        else
        {
            UIManager.mainCamera=cinemachine.GetComponentInChildren<Camera>();
            cinemachine.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
