/*
 * Each frame, moves this object toward trackPoint at speed units per second and sets its
 * Animator's playback speed to speedAnimation.
 */
using UnityEngine;

public class MetalBallScript : MonoBehaviour
{

    [SerializeField]
    private Transform trackPoint;
    [SerializeField]
    private float speed;
    [SerializeField]
    private float speedAnimation;

    void Start()
    {

    }

    void Update() {
        gameObject.GetComponent<Animator>().speed = speedAnimation;
        transform.position = Vector3.MoveTowards(transform.position, trackPoint.position, speed * Time.deltaTime);
    }
}
