/*
 * Eases the camera toward a mount transform on each physics step, and shows the menu object that
 * is the current mount's parent while hiding the other menus at start.
 */
using UnityEngine;

public class CameraMover : MonoBehaviour {
	public Transform currentMount;
	public Transform menuParent;
    public float moveSpeed = 0.1f;
    public float rotateSpeed = 0.1f;

    private void Start() {
		foreach(Transform trans in menuParent.transform)
		{
			if(trans.parent = menuParent) 
				DisableMenu(trans);
		}
		
		setMount(currentMount);
    }

	private void FixedUpdate() {
		if(currentMount != null) {
        // Lerping by a fixed fraction each step closes part of the remaining gap, so motion slows
        // near the mount.
        transform.position = Vector3.Lerp(transform.position, currentMount.position, moveSpeed * Time.fixedDeltaTime);
        transform.rotation = Quaternion.Slerp(transform.rotation, currentMount.rotation, rotateSpeed * Time.fixedDeltaTime);
		}
	}

    public void setMount(Transform newMount) {
		// Menus are the mounts' parents, so the old one is hidden before the new one is shown, and
		// passing the same mount leaves it visible.
		DisableMenu(currentMount.parent);
		EnableMenu(newMount.parent);

		currentMount = newMount;
    }

	public void DisableMenu(Transform transform)
	{
		transform.gameObject.SetActive(false);
	}	
	
	public void EnableMenu(Transform transform)
	{
		transform.gameObject.SetActive(true);
	}
}
