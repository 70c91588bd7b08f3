/*
 * Draws the aiming guide as fading dots spaced step apart along a path that starts at this object,
 * follows direction and bounces off colliders in layer. Start creates the dots once, and
 * FixedUpdate repositions every dot each physics step from whatever direction was last set.
 */
using UnityEngine;

public class GuideLine : MonoBehaviour
{
    public GameObject prefab;
    public LayerMask layer;
    private GameObject[] dots;
    public Vector3 direction;
    public float length = 15;
    public float step = 0.25f;

    Ray ray = new Ray();
    RaycastHit hit = new RaycastHit();

    void Start() {
        // One dot per whole unit of length; with 15, alpha drops by 1/15 per dot, ending near
        // 0.067.
        dots = new GameObject[Mathf.FloorToInt(length)];

        float alphaDiviser = 1 / length;

        for (int i = 0; i < dots.Length; i++)
        {
            dots[i] = Instantiate(prefab, transform);
            var dotRenderer = dots[i].GetComponent<SpriteRenderer>();
            Color oldColor = dotRenderer.color;
            Color newColor = new Color(oldColor.r, oldColor.g, oldColor.b, 1 - alphaDiviser * i);
            dots[i].GetComponent<SpriteRenderer>().color = newColor;
        }
    }

    void FixedUpdate()
    {
        ray.origin = transform.position;
        ray.direction = direction;

        int i = 0;
        // This local length shadows the field and holds the path distance walked since the last
        // dot; this.length below means the field.
        float length = 0f;
        
        while (i < dots.Length)
        {
            // These are 3D raycasts, so only 3D colliders in layer bend the line.
            if (Physics.Raycast(ray, out hit, step, layer))
            {
                length += Vector3.Distance(ray.origin, hit.point);
                
                // A hit before a full step moves the origin onto the surface and reflects the
                // direction, carrying the distance forward.
                if (length < step)
                {                    
                    ray.origin = hit.point;
                    ray.direction = Vector3.Reflect(ray.direction, hit.normal);
                }else{
                    Physics.Raycast(ray, out hit, this.length, layer);
                    Transform dot = dots[i].transform;
                    Vector3 point = ray.origin + ray.direction * Mathf.Abs(step - length);
                    ray.origin = point;
                    dot.position = point;
                    
                    if(hit.point == ray.origin)
                    {
                        ray.direction = Vector3.Reflect(ray.direction, hit.normal);
                    }

                    i++;
                    length = 0;
                }
            }
            else
            {
                Physics.Raycast(ray, out hit, this.length, layer);

                Transform dot = dots[i].transform;
                // The dot lands step - length past the current origin, keeping the path distance
                // between dots at step. With step 0.25 and a bounce 0.1 along, the dot sits 0.15
                // past the bounce point.
                Vector3 point = ray.origin + ray.direction * Mathf.Abs(step - length);
                ray.origin = point;
                dot.position = point;

                // A point lying exactly on a surface reflects the direction before the next
                // segment.
                if(hit.point == ray.origin)
                {
                    ray.direction = Vector3.Reflect(ray.direction, hit.normal);
                }

                i++;
                length = 0;
            }

            Debug.DrawRay(ray.origin, ray.direction * 1000, Color.red, 0.01f);
        }

        foreach (GameObject dot in dots)
        {
            dot.transform.position = new Vector3(dot.transform.position.x, dot.transform.position.y, 1);
        }
    }
}
