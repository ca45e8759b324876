/*
 * Every frame, places this object 8 units above and 6 units behind pl_ on z.
 */
using UnityEngine;

public class CAMfallow : MonoBehaviour
{
    public GameObject pl_;
    
    void Start()
    {
    }

    void Update()
    {
        gameObject.transform.position = new Vector3(pl_.transform.position.x, pl_.transform.position.y + 8, pl_.transform.position.z - 6);
    }
}
