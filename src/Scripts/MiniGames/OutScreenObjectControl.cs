/*
 * Returns the parent object to the pool once its sprite has been visible to a camera and then
 * stops being visible anywhere.
 */
using UnityEngine;

public class OutScreenObjectControl : MonoBehaviour
{
	private bool seen;
	SpriteRenderer renderer;
    void Start()
    {
        renderer = this.gameObject.GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
	    if (renderer.isVisible)
	    {
	    	seen = true;
	    }
 
	    if (seen && !renderer.isVisible)
	    {
	    	SimplePool.Despawn(this.gameObject.transform.parent.gameObject);
	    	seen = false;
	    }
    }
}
