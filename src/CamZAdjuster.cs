using UnityEngine;

public class CamZAdjuster : MonoBehaviour
{
    private float currRatio;
    private float defaultRatio;
    private float diff;

    // Start is called before the first frame update
    void Start()
    {
        defaultRatio = 16f / 9f;
        currRatio = (float) Screen.width / Screen.height;
        diff = defaultRatio - currRatio;
        // Only screens narrower than 16:9 pull the camera back. For example, 4:3 gives diff 1.778
        // - 1.333 = 0.444, so z moves by -0.67.
        if (diff > 0)
        {
            this.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x,
                this.gameObject.transform.position.y, this.gameObject.transform.position.z - 1.5f*diff);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
