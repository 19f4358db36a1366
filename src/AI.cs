/*
 * Steers an enemy down the screen while dodging objects on physics layer 10, then chases the
 * player once it enters a chase zone. Each frame, Update casts five rays downward on that layer.
 * The first tagged Block hands control to performTurn, which picks a side once through makeChoice
 * and then pushes x sideways on later frames. With no block, x eases toward the target while y
 * drops by yStep. An OnTriggerEnter switch starts pursueAttack, and a layer-10 collision runs
 * crash, which deactivates the object after four seconds until enemyInit clears the state again.
 */
using UnityEngine;
using System.Collections;

public class AI : MonoBehaviour {
		
	private Transform target;
	private CTRL Ctrl;
	private EnemyTrailSelf enemyTrailSelf;

	/// <summary>
	/// Shared by every SmoothDamp call in both dodging and chasing, so horizontal momentum carries
	/// over between frames and between modes.
	/// </summary>
	private Vector2 velocity;
	private float xSpeed = 10.0f;
	private float ySpeed = 0.15f;
	private Vector3 directionLead;
	/// <summary>
	/// Set by crash and cleared by enemyInit; while it is true, Update sets the body's velocity
	/// upward every frame.
	/// </summary>
	public bool hasCrashed;	
	
	//smooth or chase
	private bool attackNow;
	
	//turn options
	private bool madeChoice;
	/// <summary>
	/// Index into choices: 0 is set by a "left" choice and 1 by "right".
	/// </summary>
	private int choiceDirection;
	/// <summary>
	/// Sign applied to the sideways step: index 0 gives +1 and index 1 gives -1, so a block seen by
	/// a left-side ray pushes x toward +x.
	/// </summary>
	private int[] choices;	
	private Transform directionLeft;
	private Transform directionRight;
	private Transform[] dirOpts;
	private Vector3 chosenDirectionPoint;

	//speed customization
	private float closingSpeed = 2.0f;
	private float closingDecay = 0.95f;
	private float powerSteerTime = 1.4f;

	private float xStep = 0.01f;
	private float yStep = 0.005f;
	private float smoothTime = 2.0f;


			
	// Use this for initialization
	void Start () {
		
		Ctrl = GameObject.Find("Main Camera").GetComponent<CTRL>();	
		enemyTrailSelf = GetComponent<EnemyTrailSelf>();
		target = GameObject.Find("Guy").transform;
			
		//directon of opening turn.	
		directionLeft = GameObject.Find("DirectionLeft").transform;
		directionRight = GameObject.Find("DirectionRight").transform;
		dirOpts = new []{directionLeft, directionRight};
		choices = new []{1, -1};
	
	}
	void makeChoice(string turnDir)
	{
		// Only a straight-down hit passes an empty string; choiceDirection then keeps its last
		// value (0 before any turn), yet the choice is still marked as made.
		if(turnDir == string.Empty)
		{
		}
		
		else if(turnDir == "left")
		{	
			chosenDirectionPoint = directionLeft.position;
			choiceDirection = 0;
			print("going left");
			
		}
	
		else if(turnDir == "right")
		{
			print("going right");
			chosenDirectionPoint = directionRight.position;
			choiceDirection = 1;
		}	
		
		print("MAKING CHOICE YO " + choiceDirection);
		
		madeChoice = true;
		xStep = 0.01f;
		powerSteerTime = 1.4f;
	}
	
	/// <summary>
	/// The first blocked frame only records a side through makeChoice and returns newPos unchanged.
	/// Later blocked frames ignore turnDir and keep pushing toward the side already stored.
	/// </summary>
	Vector3 performTurn(Vector3 newPos, string turnDir)
	{
				

		
			print("turn");
			if(madeChoice)
			{
				

					print("turning");
					//choose a starting point out at the turning points
					xStep += 0.01f;
					
					// Example: makeChoice sets xStep to 0.01, the first turning frame raises it to
					// 0.02, and with index 1 the weight is -0.02; the step keeps growing by 0.01
					// on each blocked frame.
					var weight = (xStep) * choices[choiceDirection];
												
					newPos.x =  Mathf.SmoothDamp(transform.position.x, transform.position.x + weight, ref velocity.x, 0.01f);
					newPos.y = transform.position.y - yStep;
					
					powerSteerTime = powerSteerTime - 0.02f;
					
					if(powerSteerTime <= 0.4f)
					{
						powerSteerTime = 0.4f;
					}
										
			}
		
			else
			{
				makeChoice(turnDir);	
				
			}
				
		return newPos;
	}
		
	void Update () {
		
		RaycastHit fwdHit;
		RaycastHit nextLeftHit;
		RaycastHit nextRightHit;
		RaycastHit longRightHit;
		RaycastHit longLeftHit;


		Vector3 fwd = Vector3.down;
		Vector3 nextL = Vector3.down;
		Vector3 nextR = Vector3.down;
		Vector3 longL = Vector3.down;
		Vector3 longR = Vector3.down;
					
		float fwdDist = 7;
		float nextDist = 5.5f;
		float longDist = 1f;
		
		nextL.x -= 0.05f;
		nextR.x += 0.05f;
		
		longL.x -= 0.5f;
		longR.x += 0.5f;
			
		bool isThereBlock = false;

		Vector3 newPos = transform.position;
		Vector3 lPos = newPos;
		Vector3 rPos = newPos;
				
		lPos.x = newPos.x - .07f;
		rPos.x = newPos.x + .07f;

		Color fwdColor = Color.green;
		Color nextLeftColor = Color.green;
		Color nextRightColor = Color.green;
		
		Color longLeftColor = Color.green;
		Color longRightColor = Color.green;
				
		// Only layer 10 is tested, which is the same layer whose collisions start crash.
		int mask = (1 << 10);
		

		if(attackNow == false)
		{
			
			// Only the first ray that hits anything on the mask is examined, checked near-left,
			// near-right, far-right, far-left, then straight down. If that hit is not a Block, no
			// later ray is cast and the frame counts as safe.
			string choice;
			
			//cast left first ray
			if (Physics.Raycast(lPos, nextL, out nextLeftHit, nextDist, mask))
			{
				
				if (nextLeftHit.transform.tag == "Block") 
				{
					nextLeftColor = Color.red;
					isThereBlock = true;
					choice = "left";
					newPos = performTurn(newPos, choice);
				} 
			}
			
			
			//cast RIGHT NEXT BLOCK RAY
			else if (Physics.Raycast(rPos, nextR, out nextRightHit, nextDist, mask))
			{
								
				if (nextRightHit.transform.tag == "Block") 
				{
					nextRightColor = Color.red;
					isThereBlock = true;
					choice = "right";
					newPos = performTurn(newPos, choice);
				} 
			}
						
			//cast RIGHT far BLOCK RAY
			else if (Physics.Raycast(rPos, longR, out longRightHit, longDist, mask))
			{
				if (longRightHit.transform.tag == "Block") 
				{
					longRightColor = Color.red;
					isThereBlock = true;
					choice = "right";
					newPos = performTurn(newPos, choice);
				} 
			}
			//cast LEFT far BLOCK RAY
			else if (Physics.Raycast(lPos, longL, out longLeftHit, longDist, mask))
			{
				if (longLeftHit.transform.tag == "Block") 
				{
					longLeftColor = Color.red;
					isThereBlock = true;
					choice = "left";
					newPos = performTurn(newPos, choice);
				} 
			}
						
			//cast Directly down BLOCK RAY
			else if (Physics.Raycast(transform.position, fwd, out fwdHit, fwdDist, mask)) 
			{
				if (fwdHit.transform.tag == "Block") 
				{
					fwdColor = Color.red;
					isThereBlock = true;
					choice = string.Empty;
					newPos = performTurn(newPos, choice);					
				}
			}
						
			
			// A safe frame clears the choice, so the next block picks a side afresh.
			if(isThereBlock == false)
			{
				print("SAFE");
				madeChoice = false;						
				
				powerSteerTime = 1.4f;	

				//go back to normal
				closingSpeed = closingSpeed * closingDecay;
												
				// Eases toward the target's x over powerSteerTime while descending at the fixed
				// yStep per frame.
				newPos.x = Mathf.SmoothDamp(transform.position.x, target.position.x, ref velocity.x, powerSteerTime);
				newPos.y = transform.position.y - yStep;
					
			}	
			
			transform.position = newPos;
		}
		
	else
		{
		pursueAttack();
		}
				
		print("have we crased?");
		// Runs in both modes, after the position update.
		if(hasCrashed)
		{
			print("should be moving backwards");
			//Move Backwards
			rigidbody.velocity = (Vector3.up * Ctrl.boarderSpeed);
		}
		
		// Red marks a ray that saw a Block this frame; rays never cast stay green.
		Debug.DrawRay(transform.position, fwd * fwdDist, fwdColor);
		Debug.DrawRay(lPos, nextL * nextDist, nextLeftColor);
		Debug.DrawRay(rPos, nextR * nextDist, nextRightColor);
		Debug.DrawRay(rPos, longR * longDist, longRightColor);
		Debug.DrawRay(lPos, longL * longDist, longLeftColor);
		
	}
	

	
	
	void  OnTriggerEnter (Collider col)
	{

		
		// Only a ChaseRadius trigger switches to chase mode.
		if(col.gameObject.tag == "ChaseRadius")
		{
			print("START CHASING NOW");
			attackNow = true;
		}
	}
		
	void pursueAttack()
	{	
		
		//make better contact by slowing down approach
		
		smoothTime -= 0.01f;
		
		// Starting at 2.0, the floor of 0.7 is reached after 130 frames, so the closing speed
		// stops rising.
		if(smoothTime <= 0.7f)
		{
			smoothTime = 0.7f;
		}
		
		Vector3 newPos = transform.position;
		newPos.x = Mathf.SmoothDamp(transform.position.x, target.position.x, ref velocity.x, smoothTime);
		newPos.y = Mathf.SmoothDamp(transform.position.y, target.position.y, ref velocity.y, smoothTime);
		
		transform.position = newPos;
		
		
	}
	
	
	/// <summary>
	/// Layer 10 hits count as crashes in both modes.
	/// </summary>
	void OnCollisionEnter ( Collision collision)
	{

		
		//if they hit the wall
		if(collision.gameObject.layer == 10)
		{		
			print("CONTRACT!");
			StartCoroutine(crash());
		}		
	}
	
	IEnumerator crash(){

		print("ENEMY DOWN!");
		rigidbody.useGravity = true;
		rigidbody.isKinematic = false;
		attackNow = false;
		smoothTime = 2.0f;
		
		hasCrashed = true;	
		
		// Physics handles the body for four seconds before it is cleared.
		yield return new WaitForSeconds(4f);
		
	
		clearAndResetEnemy();
		
	}
	
	void clearAndResetEnemy()
	{		
	
		enemyTrailSelf.resetLine();
				
		// Leaves the enemy inactive; enemyInit resets hasCrashed, smoothTime and attackNow for its
		// next use.
		gameObject.SetActive(false);

			
		smoothTime = 2.0f;
		attackNow = false;
		
	}
	

	
	public void enemyInit()
	{
		print("ENEMY INIT");
		
		hasCrashed = false;		
		smoothTime = 2.0f;
		attackNow = false;	
	}
	

}
