using UnityEngine; 

public class FlyingAnimal : MonoBehaviour 
{
	public WaypointSet m_myFirstWaypoint;
	public float m_flightSpeed = 1;
	public float m_turnMinSpeed = 0.5f;
	public float m_turnMaxSpeed = 1f;
	public float m_turnAcceleration = 0.2f;
	public float m_idleTurnSpeed = 10;
	public float m_closeEnoughToWaypoint = 0.1f;

	private WaypointSet m_currentWaypoint;
	private float m_closeEnoughToWaypoint2;
	private bool mv_inFlight = true;
	private float mv_currentTurnSpeed = 0;
	private float mv_delayUntilFlight = 0;
	private Animator m_animator;
	private HashIDs m_hashIDs;
	private PPClock m_clock;

	private void Awake()
	{
		GameObject centralGo = GameObject.FindGameObjectWithTag("CentralSystems");
		m_hashIDs = centralGo.GetComponent<HashIDs>();
		m_clock = centralGo.GetComponent<PPClock>();
		m_animator = GetComponent<Animator>();
		// Compared against the squared distance, which avoids a square root every frame.
		m_closeEnoughToWaypoint2 = m_closeEnoughToWaypoint * m_closeEnoughToWaypoint;
		m_currentWaypoint = m_myFirstWaypoint;
	}
	
	private void Start () 
	{
		// We start turning if we have a waypoint
		if(m_currentWaypoint != null)
		{
			StartFlight();
		}
		// If we don't have a waypoint, start out idle!
		else
		{
			// -1 means never leave idle, since Update only resumes flight when this is not -1.
			mv_delayUntilFlight = -1;
			StartIdle();
		}
	}

	private void Update () 
	{
		// IF WE ARE AT OUR CURRENT WAYPOINT, GO FIND A NEW WAYPOINT
		if(mv_inFlight)
		{
			// Assumes a current waypoint; reaching a node with no next waypoint and no delay
			// leaves it null, and the animal then stays idle for good.
			Vector3 myDirection = m_currentWaypoint.transform.position - transform.position;
			if(myDirection.sqrMagnitude < m_closeEnoughToWaypoint2)
			{
				// If we are delaying then we'll just start in our new direction after we are done delaying
				if(m_currentWaypoint.GetWaypointDelay() != 0)
				{
					// A delay of -1 makes the wait end almost at once. A random delay is drawn
					// twice, so the test and the wait can differ.
					mv_delayUntilFlight = m_clock.time + m_currentWaypoint.GetWaypointDelay();
					StartIdle();
				}
				// Else just keep going
				else
				{
					m_currentWaypoint = m_currentWaypoint.GetNextWaypointSet();
					if(m_currentWaypoint == null)
					{
						mv_delayUntilFlight = -1;
						StartIdle();
					}
				}
			}
			myDirection.Normalize();
			float ourAngleToTarget = Vector3.Angle(transform.forward, myDirection);
			// Turn faster!
			if(ourAngleToTarget > 10f)
			{
				mv_currentTurnSpeed = Mathf.Min(m_turnMaxSpeed, mv_currentTurnSpeed + (m_turnAcceleration * m_clock.deltaTime));
			}
			// Turn slower!
			else
			{
				mv_currentTurnSpeed = Mathf.Max(m_turnMinSpeed, mv_currentTurnSpeed - (m_turnAcceleration * m_clock.deltaTime));
			}
			
			// TURN TOWARDS THE VECTOR TO OUR WAYPOINT!
			MyRotateTowards(myDirection, mv_currentTurnSpeed);
			
			// MOVE FORWARD!
			transform.position += transform.forward * m_flightSpeed * m_clock.deltaTime;
		}
		// If we are delaying and done, set us free!
		else if(mv_delayUntilFlight != -1 && mv_delayUntilFlight < m_clock.time)
		{
			// At the end of the chain it stays idle with a null waypoint, so the facing branch
			// below is skipped.
			m_currentWaypoint = m_currentWaypoint.GetNextWaypointSet();
			if(m_currentWaypoint != null)
			{
				StartFlight();
			}
			else
			{
				mv_delayUntilFlight = -1;
			}
		}
		// If there is a waypoint then look at the correct angle
		else if(m_currentWaypoint != null && m_currentWaypoint.m_faceActivityTarget == eAIFacing.WaypointOrientation)
		{
			// Just face the waypoint's forward direction in an idle stance
			MyRotateTowards(m_currentWaypoint.transform.forward, m_idleTurnSpeed);
		}
	}
	
	// Is in charge of setting us into a flight stance and making it so we process normally
	private void StartFlight()
	{
		mv_inFlight = true;
		mv_currentTurnSpeed = 0;
		m_animator.SetBool(m_hashIDs.animalIdleBool, false);
		m_animator.SetBool(m_hashIDs.animalMoveBool, true);
	}
	
	// Is in charge of setting us into an idle stance and making it so we are idle
	private void StartIdle()
	{
		mv_inFlight = false;
		m_animator.SetBool(m_hashIDs.animalMoveBool, false);
		m_animator.SetBool(m_hashIDs.animalIdleBool, true);
	}

	/// <summary>
	/// Direction vector is in GLOBAL coordinates
	/// </summary>
	private void MyRotateTowards(Vector3 directionVector, float rotateSpeed)
	{
		Vector3 turnVector = Vector3.RotateTowards(transform.forward, directionVector, rotateSpeed * m_clock.deltaTime, 0.0f);
		transform.rotation = Quaternion.LookRotation (turnVector);
	}
}
