/*
 * Keeps captureCam in step with the main camera, but with x and y snapped to a pixel grid of 40
 * pixels per world unit of screen height. Each coordinate is split into its whole part and its
 * fraction, both cut toward zero. The fraction is rounded toward zero to a multiple of 1/pixelSize
 * and then added back to the whole part. captureCam keeps its own z.
 */
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UIElements;

public class CameraScript : MonoBehaviour {

    Camera mainCam;
    public Camera captureCam;

    float offsetX;
    float offsetY;

    int pixelSize;

	void Start () {
        mainCam = Camera.main;

    }

    /// <summary>
    /// Runs in LateUpdate, after the Update calls that may move the main camera this frame, so the
    /// snap uses the camera's final position.
    /// </summary>
    private void LateUpdate()
    {
        // Set pixel size based on 40 pixels per unit
        pixelSize = (mainCam.pixelHeight / 40);

        // X
        offsetX = (mainCam.transform.position.x % 1);

        // C# % keeps the sign of x, so the fraction is rounded toward zero: x = 3.7 gives 0.7,
        // floor(0.7*27)/27 ≈ 0.6667, and the result is 3.6667. For x = -3.7 the fraction is -0.7,
        // ceil gives -18/27, and the result is -3.6667.
        if (offsetX >= 0)
        {
            offsetX = math.floor(offsetX * pixelSize) / pixelSize;
        }
        else
        {
            offsetX = math.ceil(offsetX * pixelSize) / pixelSize;
        }

        // Truncates toward zero to match the sign-preserving fraction above, so the two parts add
        // back to a value near x.
        if (mainCam.transform.position.x >= 0)
        {
            offsetX += math.floor(mainCam.transform.position.x);
        }
        else
        {
            offsetX += math.ceil(mainCam.transform.position.x);
        }

        // Y
        offsetY = (mainCam.transform.position.y % 1);

        if (offsetY >= 0)
        {
            offsetY = math.floor(offsetY * pixelSize) / pixelSize;
        }
        else
        {
            offsetY = math.ceil(offsetY * pixelSize) / pixelSize;
        }

        if (mainCam.transform.position.y >= 0)
        {
            offsetY += math.floor(mainCam.transform.position.y);
        }
        else
        {
            offsetY += math.ceil(mainCam.transform.position.y);
        }

        captureCam.transform.position = new Vector3(offsetX,
            offsetY, captureCam.transform.position.z);


    }
}
