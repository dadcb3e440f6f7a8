/*
 * Spins this object 0.25 degrees about z every fixed step.
 */
using UnityEngine;

public class animatorCube : MonoBehaviour {
	void Start () {
		
	}

    private void FixedUpdate()
    {
        transform.Rotate(0, 0, 0.25f);
    }
}
