/*
 * Each physics step damps a shape's downward speed and caps its vertical speed, unless the
 * dead-line magnet is pulling the shape.
 */
using UnityEngine;

public class VerticalSpeedController : MonoBehaviour 
{
    Rigidbody2D rigidbody;
    ShapeController shape;

    [SerializeField]float maxSpeed = 20;
    [Range(0, 1)][SerializeField]float dragMultiplier = 0.05f;
	void Start()
	{
        rigidbody = GetComponent<Rigidbody2D>();
        shape = GetComponent<ShapeController>();
	}


	void FixedUpdate () 
	{
        UpdateVerticalVelocity();	
	}


    void UpdateVerticalVelocity()
    {
        if (shape.IsBeingPulledByDeadLineMagnet)
            return;

        // A falling speed loses dragMultiplier of itself per step, so -10 with 0.05 becomes -9.5;
        // a rising speed is not damped.
        if (rigidbody.velocity.y < 0)
            rigidbody.velocity = 
                new Vector2(rigidbody.velocity.x, rigidbody.velocity.y - rigidbody.velocity.y * dragMultiplier);

        // The cap keeps direction: 25 becomes 20 with maxSpeed 20.
        if (Mathf.Abs(rigidbody.velocity.y) >= maxSpeed)
            rigidbody.velocity = new Vector2(rigidbody.velocity.x, Mathf.Sign(rigidbody.velocity.y) * maxSpeed);
    }
}
