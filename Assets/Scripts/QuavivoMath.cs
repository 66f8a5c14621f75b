using UnityEngine;

public class QuavivoMath
{
	/// <summary>
	/// Sum of absolute x and y (taxicab length), not the true length: (3,4) gives 7, not 5; z is
	/// ignored.
	/// </summary>
	public static float V3XYMagnitude(Vector3 v)
	{
		return Mathf.Abs(v.x) + Mathf.Abs(v.y);
	}

	/// <summary>
	/// Straight-line distance in the XY plane only, so objects at different depths still count as
	/// close.
	/// </summary>
	public static float V3XYDistance(Vector3 fromPos, Vector3 toPos)
	{
		return Vector2.Distance( new Vector2( fromPos.x, fromPos.y ), new Vector2( toPos.x, toPos.y ));
	}
	
	// RETURNS DEGREES! C# uses Radians, which are bad!!! I added code to set the direction back to the way it was before.
	public static float GetLookDir( GameObject me, Transform target )
	{
		return QuavivoMath.GetLookDir( me, target.position );
	}
	
	// RETURNS DEGREES! C# uses Radians, which are bad!!! I added code to set the direction back to the way it was before.
	public static float GetLookDir( GameObject me, Vector3 target )
	{
		// LookAt really turns the object, so the start rotation is saved and put back before
		// returning.
		Quaternion oRotationStart = me.transform.rotation;
		
		float fRotationZ = 0;
		
		me.transform.LookAt( target );
		// Which formula applies depends on the yaw half LookAt picks; the result is a Z angle in
		// degrees.
		if( me.transform.eulerAngles.y > 180 )
			fRotationZ = me.transform.eulerAngles.x - me.transform.eulerAngles.y;
		else
			fRotationZ = 180 - me.transform.eulerAngles.x + me.transform.eulerAngles.y;
		
		me.transform.rotation = oRotationStart;
		
		return fRotationZ;
	}

	// RETURNS DEGREES! C# uses Radians, which are bad!!!
	public static float GetLookDir( Vector3 me, Vector3 target )
	{
		// The vector runs from target to me, so the angle points away from the target; add 180 to
		// face it.
		float dx = me.x - target.x;
        float dy = me.y - target.y;
        return Mathf.Atan2(dy, dx) * 180 / Mathf.PI;
	}
	
	// SPEED IS FOR THE MAGNITUDE!  MAKE IT NEGATIVE TO GO THE OPPOSITE DIRECTION!
	public static Vector3 GetMovement( Vector3 me, Vector3 target, float speed )
	{
		// Rebuilding from angle and length only gives back (dx, dy); the normalize below sets the
		// size to speed.
		float dx = me.x - target.x;
        float dy = me.y - target.y;
        float magnitude = Mathf.Sqrt(dx * dx + dy * dy);
		float direction = Mathf.Atan2(dy, dx);

		Vector3 moveDirection = new Vector3( Mathf.Cos(direction) * magnitude, Mathf.Sin(direction)*magnitude, 0 );
		
		// Negated because dx, dy point from target to me; positive speed moves toward the target,
		// e.g. speed 2 gives length 2.
		moveDirection = Vector3.Normalize( moveDirection ) * -speed;
		return moveDirection;
	}

	public static Vector3 RotateMovement( Vector3 moveDirection, float addAngle )
	{
		float magnitude = Mathf.Sqrt( moveDirection.x*moveDirection.x + moveDirection.y*moveDirection.y );
		// addAngle is degrees and is turned to radians; z of the input is dropped and the output z
		// is always 0.
		float direction = Mathf.Atan2( moveDirection.y, moveDirection.x ) + Mathf.Deg2Rad*addAngle;  
		
		Vector3 outVector = new Vector3( Mathf.Cos(direction)*magnitude, Mathf.Sin(direction)*magnitude, 0 );
		return outVector;
	}
	
	
	
	public static Color RandomColor( float bottom, float top )
	{
		return new Color( 
			Random.Range( bottom, top ), 
			Random.Range( bottom, top ), 
			Random.Range( bottom, top ),
			1f );
	}
	
	public static bool Within( float me, float target, float range )
	{
		// Strict bounds: a value exactly at target plus or minus range counts as outside.
		return me < target+range && me > target-range;
	}
	
	public static Vector3 WorldForward( Transform t, float speed )
	{
		Vector3 origPosition = t.position;
		// Moves the transform along its own up axis, reads the world offset, then puts it back, so
		// the object never ends up moved.
		t.Translate( 0, speed, 0, Space.Self );
		Vector3 newPosition = t.position - origPosition;
		t.position = origPosition;
		return newPosition;
	}
	
	public static Vector3 WorldForward( Transform t, Vector3 movement )
	{
		Vector3 origPosition = t.position;
		t.Translate( movement, Space.Self );
		Vector3 newPosition = t.position - origPosition;
		t.position = origPosition;
		return newPosition;
	}

    public static Vector3 AngleToDirection(float angle)
    {
        angle *= Mathf.Deg2Rad;
        // Unit vector for an angle in degrees: 90 gives (0, 1, 0).
        return new Vector3(Mathf.Cos(angle) / 1.0f, Mathf.Sin(angle) / 1.0f, 0.0f);
    }
}
