/*
 * Hides its GameObject on the first frame its position falls outside the main camera's view, and
 * otherwise does nothing.
 */
using UnityEngine;

public class PlaneModuleControl : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    bool IsInView(Vector3 worldPos)
    {
        Transform camTransform = Camera.main.transform;
        Vector2 viewPos = Camera.main.WorldToViewportPoint(worldPos);
        Vector3 dir = (worldPos - camTransform.position).normalized;
        float dot = Vector3.Dot(camTransform.forward, dir);
        // Unlike PlaneControl's check, dot > 0 also requires the point to lie in front of the
        // camera.
        if (dot > 0 && viewPos.x >= -0 && viewPos.x <= 1 && viewPos.y >= -0 && viewPos.y <= 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (!IsInView(transform.position))
        {
            gameObject.SetActive(false);
            return;
        }
    }

   
}
