/*
 * Drives a two-wheeled vehicle on a Unity Rigidbody with two WheelColliders created at runtime. It
 * handles gearing, engine torque, braking, steering, body lean, axle positioning, engine audio and
 * surface effects, and it tracks progress along a looped list of waypoints. Other code writes the
 * public steer, accel and brake fields, and drive turns them into collider torque and steer angles
 * on every physics step. Update measures speed, time and distance and then moves the waypoint
 * cursors through getTarget, so init must have loaded mWayPoints before the first Update. reset
 * destroys both colliders and rebuilds them one frame later, and wheelsReady keeps drive idle
 * until then.
 */
using UnityEngine;
using System.Collections;

public class MotorController : MonoBehaviour
{
	/// <summary>
	/// When false, drive and Update also run player-only behaviour: the lean-based speed cap,
	/// surface audio, brake marks, dust effects, engine audio and the wrong-way check.
	/// </summary>
	public bool isAI = true;
	/// <summary>
	/// Written into each collider's suspensionDistance, and also used as the drop below the axle's
	/// start height while a driven wheel has no ground contact.
	/// </summary>
	public float suspensionDis = 0.05f;
	public float springs = 7000f;
	public float damperNum = 10f;
	/// <summary>
	/// When true, setCol keeps the radius read from the temporary collider and copies it back into
	/// wheelRadius; when false, wheelRadius is forced onto the collider.
	/// </summary>
	public bool AutomaticWheelRadius = true;
	public float wheelRadius = 0.25f;
	public float motoTorque = 200f;
	public float brakeTorque = 500f;
	public float wheelWeight = 3f;
	[HideInInspector]
	public bool originIsAI = false;
	/// <summary>
	/// Assigned as the Rigidbody's centre of mass on every drive step, and drive rewrites its y and
	/// z, so the inspector values only last until the first step.
	/// </summary>
	public Vector3 shiftCentre = new Vector3(0f, -0.6f, 0f);
	public Transform wheelFront;
	public Transform wheelBack;
	public Transform axleFront;
	public Transform axlelBack;
	public float maxSteerAngle = 35f;
	/// <summary>
	/// Target lean in degrees at motoMaxSpeed, scaled down linearly with speed; at half of
	/// motoMaxSpeed the lean target is half this value.
	/// </summary>
	public float maxRotationAngle = 1.5f;
	/// <summary>
	/// Decides which wheel gets the motor flag. With All, both wheels are driven, and because only
	/// non-driven wheels steer in drive, neither wheel steers.
	/// </summary>
	public WheelDriver currentDriver = WheelDriver.Back;
	public float gearDownRPM = 1500f;
	/// <summary>
	/// Thresholds for automatic shifting. gearUpRpm also marks the top of the engine pitch range in
	/// drive.
	/// </summary>
	public float gearUpRpm = 4000f;
	public float idleRPM = 700f;
	public float stiffness = 0.1f;
	public float swyStiffness = 0.1f;
	/// <summary>
	/// Index 0 is reverse, with a negative ratio. currentGear indexes this array, and the ratio
	/// multiplies both the averaged wheel RPM, giving motorRPM, and the torque.
	/// </summary>
	public float[] gears = new float[]{-5f, 9f, 4f, 3f, 2f};
	public Transform motoSteer;

	/// <summary>
	/// Torque multipliers indexed by motorRPM / efficiencyTableStep. For example, 1875 RPM gives
	/// index 7 and a multiplier of 1.0. Any value from 5250 RPM up clamps to the last entry.
	/// </summary>
	private float[] efficiencyTable = new float[]{0.6f, 0.65f, 0.7f, 0.75f, 0.8f, 0.85f, 0.9f, 1f, 1f, 0.95f, 0.8f, 0.7f, 0.6f, 0.5f, 0.45f, 0.4f, 0.36f, 0.33f, 0.3f, 0.2f, 0.1f, 0.05f};
	private float efficiencyTableStep = 250;
	[HideInInspector]
	public float curTorque = 0f;
	public bool automaticGear = true;
	/// <summary>
	/// Index 0 is the front wheel and index 1 the back wheel; drive's brake rule and reset rely on
	/// exactly this layout.
	/// </summary>
	private WheelData[] wheels = new WheelData[2];
	/// <summary>
	/// Time since level load before which a shift request is ignored; gearUp pushes it 1 s ahead
	/// and gearDown 0.1 s ahead.
	/// </summary>
	private float shiftDelay = 0f;
	[HideInInspector]
	public int currentGear = 1;
	[HideInInspector]
	public float motorRPM = 0f;
	[HideInInspector]
	public float speed = 0f;
	[HideInInspector]
	public float steer2 = 0f;
	/// <summary>
	/// Smoothed RPM target that each step moves 10% toward maxRPM × accel. With accel 1 starting
	/// from 0, it reads 550 after one step and 1045 after two.
	/// </summary>
	private float wantedRPM = 0f;
	/// <summary>
	/// Spin angle shared by both wheels: while not braking it copies a wheel's angle, and under
	/// braking it is written back into the braked wheels.
	/// </summary>
	private float curRotation = 0f;
	private Transform myTransform;
	private Rigidbody myRigidbody;
	[HideInInspector]
	public float bendRoadAngleValue = 173f;
	[HideInInspector]
	public int hasPassedLaps;
	public float maxRPM = 5500f;
	public float sandMaxSpeed = 30f;
	public float motoMaxSpeed = 150f;
	/// <summary>
	/// Number of waypoints an AI bike advances past before getTarget asks AIControl to pick a road
	/// again.
	/// </summary>
	private int changeRoadCount = 5;
	private Vector3 steerRot;

	[HideInInspector]
	public int currentTargetCursor;
	[HideInInspector]
	public int previousTargetCursor;
	[HideInInspector]
	public Vector3[] mWayPoints; 
	[HideInInspector]
	public int wayPointsCount;
	[HideInInspector]
	public Vector3[] lWayPoints;
	[HideInInspector]
	public Vector3[] rWayPoints;
	[HideInInspector]
	public bool[] isBendRoad;
	[HideInInspector]
	public bool isWrongDirection;
	[HideInInspector]
	public bool willPassTerminal;
	[HideInInspector]
	public bool willPassHalfWay;
	private AIControl thisAi;
	[HideInInspector]
	public int currentLoadID;
	[HideInInspector]
	public int currentMotoID;

	private Vector3 originPos;
	private Vector3 originAngle;
	/// <summary>
	/// Horizontal (XZ) direction vectors left by getTarget; resetAfterCrash reads the last values.
	/// </summary>
	private Vector2 targetToPreviousDirection;
	private Vector2 targetToMotoDirection;
	private Vector2 previousTotargetDirection;
	private Vector2 previousToMotodirection;
	private Vector3 deltamove = Vector3.zero;
	[HideInInspector]
	public bool isCrash = false;
	[HideInInspector]
	public float hasPassedPoint = 0f;
	private int changeRoadHasCount = 0;
	[HideInInspector]
	public bool hasCompleteRace = false;

	[HideInInspector]
	public float steer = 0f;

	[HideInInspector]
	public float accel = 0f;

	[HideInInspector]
	public bool brake = false;
	[HideInInspector]
	public float distance = 0.0f;
	[HideInInspector]
	public float hasPassedTime = 0.0f;
	[HideInInspector]
	public float currentMaxSpeed;
	/// <summary>
	/// Fraction of motoMaxSpeed used as the player's speed cap while the body is leaning.
	/// </summary>
	[HideInInspector]
	public float benRoadSpeedRatio = 0.8f;
	public float colTurnSpeed = 3.0f;
	public float backOffRpm = 100f;
	public float showDustSpeed = 10f;
	private Vector3 oldPos;
	private Vector3 dustAngle;
	private bool isTurn = false;
	private const float minPitch = 0.5f;
	private const float maxPitch = 1.5f;
	private float now;
	public Transform dustPlayPoint;
	/// <summary>
	/// Torque removed per second from a driven wheel that spins faster than wantedRPM in a forward
	/// gear.
	/// </summary>
	private float motorTorqueReduceSpeed = 1f;
	public float volumn = 0.6f;
	[HideInInspector]
	public Vector3 hitPos;
	private float isoToPreviousDis;
	private Vector3 tempPos;
	private RaycastHit resetHit;
	private int nextCursor;
	private float fixedTimeDelta;
	private float timeDelta;
	private Vector3 motorRotation;
	private float speedRpm;
	private int driverWheels;
	private WheelCollider currentWheelCol;
	private WheelHit hit;
	private float newTorque;
	private int efficiencyIndex;
	private float curTorqueCol;
	private Vector3 wheelLocalPos;
	private Vector3 brakePoint;
	public float steerRatio = 0.75f;
	/// <summary>
	/// For the player, a speed in km/h at or below which lowSpeedSteerAngle is used instead of
	/// highSpeedSteerAngle.
	/// </summary>
	public float smallSteerAngleSpeed = 150f;
	public float lowSpeedSteerAngle;
	public float highSpeedSteerAngle;
	private float motoAngleZLerpSpeed;
	/// <summary>
	/// Keeps drive from running while no wheel colliders exist, such as between reset and
	/// rebuildWheels.
	/// </summary>
	private bool wheelsReady = false;
	private bool addPitch = false;
	/// <summary>
	/// Distance driven under braking since the last brake-mark point, compared against BrakeMark's
	/// section length.
	/// </summary>
	private float deltaMoveForBrakeMark;

	private void Awake()
	{
		// Caps the global rendering frame rate, which paces Update; FixedUpdate follows the
		// physics timestep instead.
		Application.targetFrameRate = 45;
	}

	/// <summary>
	/// Hands this bike to AIControl by enabling and initialising it; reset later restores isAI from
	/// originIsAI and disables AIControl for a player bike.
	/// </summary>
	public void complete()
	{
		AIControl _thisAi = GetComponent<AIControl>();
		_thisAi.enabled = true;
		_thisAi.init();
		isAI = true;
	}

	private void drive()
	{
		// Skipped entirely until SetWheelParams has filled both wheel entries.
		if (wheelsReady) 
		{
			fixedTimeDelta = Time.fixedDeltaTime;
			timeDelta = Time.deltaTime;
			myRigidbody.centerOfMass = shiftCentre;
			// Eases the handlebar yaw toward the front collider's steer angle while keeping the x
			// and z captured in steerRot.
			motoSteer.localEulerAngles = new Vector3(steerRot.x, Mathf.LerpAngle(motoSteer.localEulerAngles.y, wheels[0].wheelCol.steerAngle, timeDelta * colTurnSpeed), steerRot.z);
			motorRotation = myTransform.eulerAngles;

			// Leans the body against the steer direction, with a dead zone of ±0.02; with no steer
			// input the roll eases back to 0.
			if (steer < -0.02f) 
			{
				motorRotation.z = Mathf.LerpAngle (motorRotation.z, maxRotationAngle * Mathf.Clamp (speed / motoMaxSpeed, 0f, 1f), motoAngleZLerpSpeed);
			} else if (steer > 0.02f) 
			{
				motorRotation.z = Mathf.LerpAngle (motorRotation.z, -maxRotationAngle * Mathf.Clamp (speed / motoMaxSpeed, 0f, 1f), motoAngleZLerpSpeed);
			} else 
			{
				motorRotation.z = Mathf.LerpAngle (motorRotation.z, 0f, motoAngleZLerpSpeed);
			}

			myTransform.eulerAngles = motorRotation;

			if (!isAI) {
				// Euler z runs from 0 to 360, so this means a roll of 10° to 90° one way, or 10°
				// to 60° the other way.
				if ((myTransform.eulerAngles.z < 90f && myTransform.eulerAngles.z > 10f) || (myTransform.eulerAngles.z > 300f && myTransform.eulerAngles.z < 350f)) {
					currentMaxSpeed = motoMaxSpeed * benRoadSpeedRatio;
					isTurn = true;
				} else {
					currentMaxSpeed = motoMaxSpeed;
					isTurn = false;
				}
			}
       
			// Only one branch fires per step. From gear 1 with reverse input below 1 km/h, the
			// bike drops to reverse. From reverse with forward input below 5 km/h, it goes to gear
			// 1. Otherwise it shifts up past gearUpRpm under throttle without brake, and down
			// below gearDownRPM above gear 1.
			if (automaticGear && currentGear == 1 && accel < 0) 
			{
				if (speed < 1f) 
				{
					gearDown ();
				}
			} else if (automaticGear && currentGear == 0 && accel > 0f) 
			{
				if (speed < 5f) 
				{
					gearUp ();
				}
			} else if (automaticGear && motorRPM > gearUpRpm && accel > 0f && !brake) 
			{
				gearUp ();
			} else if (automaticGear && motorRPM < gearDownRPM && currentGear > 1) 
			{
				gearDown ();
			}

			if (currentGear == 0) 
			{
				shiftCentre.z = -accel * 0.2f;
				// In reverse and below gears[0] × -10 km/h (50 with the default -5), accel changes
				// sign. The negative reverse input then becomes positive, so the brake branch
				// below is skipped.
				if (speed < (gears [0] * -10f)) 
				{
					accel = -accel;
				}
			} else 
			{
				shiftCentre.z = -(accel / currentGear) * 0.2f;
			}

			wantedRPM = maxRPM * accel * 0.1f + wantedRPM * 0.9f;
			speedRpm = 0f;
			driverWheels = 0;

			for (int i = 0; i < wheels.Length; i = i + 1) 
			{
				currentWheelCol = wheels[i].wheelCol;
				if (wheels[i].motor) 
				{
					// With the brake held in gear 1, the driven wheel's RPM is replaced by accel ×
					// idleRPM; for example, accel 1 gives 700. A positive sum rocks the mass
					// centre's z between -0.5 and 0.5 with PingPong.
					if (brake && currentGear == 1) 
					{
						speedRpm += accel * idleRPM;
						if (speedRpm > 1f) {
							shiftCentre.z = Mathf.PingPong ((Time.time * (accel * 10f)), 1f) - 0.5f;
						} else {
							shiftCentre.z = 0f;
						}
					} else 
					{
						speedRpm += currentWheelCol.rpm;
					}
					driverWheels++;
				}
           
				// Reverse input brakes both wheels, while plain brake only brakes the back wheel
				// (i == 1). Both zero wantedRPM. Otherwise a residual brake torque of 1 applies
				// under throttle and 200 when coasting.
				if (brake || accel < 0f) 
				{
					if (accel < 0f || (brake && i == 1)) 
					{
						wantedRPM = 0f;
						currentWheelCol.brakeTorque = brakeTorque;
						wheels [i].wheelRotationX = curRotation;
					}
				} else 
				{
					currentWheelCol.brakeTorque = (accel != 0) ? 1 : 200;
					curRotation = wheels [i].wheelRotationX;
				}

				curTorque = motoTorque;
				shiftCentre.y = -0.25f;

				// The visual spin follows speed rather than collider RPM, so both wheels turn at
				// the same rate.
				wheels[i].wheelRotationX += fixedTimeDelta * speed * 10f;
				wheels [i].wheelTransform.localRotation = Quaternion.Euler (wheels [i].wheelRotationX, 0.0f, 0.0f);
			}

			// Averages the summed RPM over the driven wheels; with one driven wheel the sum is
			// used as is.
			if (driverWheels > 1) 
			{
				speedRpm /= driverWheels;
			}

			// Example: a wheel at 300 RPM in gear 1 (ratio 9) gives 2700 RPM. That maps to index
			// 10 (0.8), so newTorque = 200 × 9 × 0.8 = 1440.
			motorRPM = Mathf.Abs (speedRpm * gears [currentGear]);

			if (motorRPM > maxRPM) 
			{
				motorRPM = maxRPM;
			}

			efficiencyIndex = (int)(motorRPM / efficiencyTableStep);
			if (efficiencyIndex >= efficiencyTable.Length) 
			{
				efficiencyIndex = (efficiencyTable.Length - 1);
			}
			if (efficiencyIndex < 0) 
			{
				efficiencyIndex = 0;
			}

			// The sign follows the gear ratio, so reverse yields negative torque.
			newTorque = curTorque * gears [currentGear] * efficiencyTable [efficiencyIndex];

			for (int i = 0; i < wheels.Length; i = i + 1) 
			{
				currentWheelCol = wheels[i].wheelCol;
				if (wheels [i].motor) 
				{
					// In reverse, wantedRPM becomes 0 without input and backOffRpm with input,
					// which caps how fast the wheel may spin backward.
					if (currentGear == 0) 
					{
						if (PublicTools.isFloatEqual(accel, 0f)) 
						{
							wantedRPM = 0f;
						} else 
						{
							wantedRPM = backOffRpm;
						}
					}

					// A wheel spinning faster than wantedRPM loses torque slowly in forward gears,
					// but has its torque cut to zero in reverse or under reverse input.
					if (Mathf.Abs (currentWheelCol.rpm) > Mathf.Abs (wantedRPM)) 
					{
						if (currentGear > 0 && accel >= 0f) 
						{
							currentWheelCol.motorTorque -= (timeDelta * motorTorqueReduceSpeed);
						} else 
						{
							currentWheelCol.motorTorque = 0f;
						}
					} 
					else 
					{
						// At or above the speed cap, torque is set flat to motoTorque. Below it,
						// torque eases 0.6% per step toward newTorque, and holds while braking.
						if (speed >= currentMaxSpeed) 
						{
							currentWheelCol.motorTorque = motoTorque;
						} else 
						{
							curTorqueCol = currentWheelCol.motorTorque;
							if (!brake) 
							{
								currentWheelCol.motorTorque = Mathf.Lerp (curTorqueCol, newTorque, 0.006f);
							}

						}
					}

					wheelLocalPos = wheels [i].axle.localPosition;

					// Ground sampling, surface effects and axle placement run only on devices
					// flagged isGoodDevice; otherwise the axle keeps its current local position.
					if (GlobalData.isGoodDevice) 
					{
						if (currentWheelCol.GetGroundHit (out hit)) 
						{
							if (speed > 1f) 
							{
								// On Sand or Grass, torque is cut above sandMaxSpeed, and a
								// looping sound is started once for the player and flagged.
								// Leaving those surfaces, or dropping to 1 km/h, stops it.
								if (hit.collider.CompareTag ("Sand") || hit.collider.CompareTag ("Grass")) 
								{
									if (speed > sandMaxSpeed) 
									{
										currentWheelCol.motorTorque = 0;
									}
									if (!isAI && !AudioController.instance.isPlayingShatu) 
									{
										AudioController.instance.play (AudioType.Shatu);
										AudioController.instance.isPlayingShatu = true;
									}
								} else 
								{
									if (!isAI && AudioController.instance.isPlayingShatu) 
									{
										AudioController.instance.isPlayingShatu = false;
										AudioController.instance.stop (AudioType.Shatu);
									}
								}
							} else 
							{
								if (!isAI && AudioController.instance.isPlayingShatu) 
								{
									AudioController.instance.isPlayingShatu = false;
									AudioController.instance.stop (AudioType.Shatu);
								}
							}

							if (wheels [i].motor && !isAI && BrakeMark.instance != null)
							{
								if (brake) 
								{
									if (!BrakeMark.instance.hasInitMesh) 
									{
										// The mark mesh only starts above 10 km/h, but the
										// distance accumulator resets on every braking step until
										// the mesh exists.
										if (speed > 10f) 
										{
											BrakeMark.instance.initMesh ();
										}
										deltaMoveForBrakeMark = 0f;
									}

									// Speed is in km/h, so multiplying by 0.278 (about 1/3.6)
									// gives metres per second. At 36 km/h over a 0.02 s step, 0.2
									// m is added.
									deltaMoveForBrakeMark += timeDelta * speed * 0.278f;

									if (deltaMoveForBrakeMark >= BrakeMark.instance.markSectionLength) 
									{
										deltaMoveForBrakeMark = 0f;
										// Shifts the mark point ahead along the velocity by 3.8
										// physics steps.
										brakePoint = hit.point + 3.8f * myRigidbody.velocity * fixedTimeDelta;
										BrakeMark.instance.addPoint (brakePoint, hit.sidewaysDir);
										BrakeMark.instance.updateMesh ();
										BrakeMark.instance.markSectionCount++;
									}
								} else 
								{
									if (BrakeMark.instance.hasInitMesh) 
									{
										BrakeMark.instance.stopUpdate ();
									}
								}
							}

							if (!isAI && FXManager.instance != null)
							{
								if (!FXManager.instance.isPlayingSandDust) 
								{
									// Dust starts only on Sand above showDustSpeed. Once playing,
									// it continues on Grass and stops when speed falls below that
									// value or the surface is neither Sand nor Grass.
									if (speed > showDustSpeed && hit.collider.CompareTag ("Sand")) 
									{
										FXManager.instance.play (FXManager.ParticleType.SandDust);
									}
								} else 
								{
									if (speed < showDustSpeed || !(hit.collider.CompareTag ("Sand") || hit.collider.CompareTag ("Grass"))) 
									{
										FXManager.instance.stop (FXManager.ParticleType.SandDust);
									}
								}
							}

							// Lowers the axle so the wheel rests on the contact point. If the
							// wheel centre is 0.35 above the hit with a radius of 0.25, the axle
							// drops by 0.1. The clamp keeps it from rising above its initial local
							// height.
							wheelLocalPos.y -= Vector3.Dot (wheels [i].wheelTransform.position - hit.point, Vector3.up) - currentWheelCol.radius;
							wheelLocalPos.y = Mathf.Clamp (wheelLocalPos.y, -10f, wheels [i].curLocalPosY);
						} else 
						{
							// Airborne driven wheel: adds a 1000-unit downward force each step and
							// hangs the axle suspensionDis below its start position.
							myRigidbody.AddForce (0f, -1000f, 0f);
							wheelLocalPos.y = wheels [i].startPos.y - suspensionDis;
						}
					}

					wheels [i].axle.localPosition = wheelLocalPos;
				} 

				// Only non-driven wheels steer. Under brake, the angle eases 10% per step toward
				// steer × maxSteer × steerRatio, and AI bikes set that wheel's maxSteer to 30.
				if (!wheels [i].motor) 
				{
					if (brake) 
					{
						if (isAI) 
						{
							wheels [i].maxSteer = 30f;
						}
						currentWheelCol.steerAngle = Mathf.Lerp (currentWheelCol.steerAngle, steer * wheels [i].maxSteer * steerRatio, 0.1f);
					} else 
					{
						if (!isAI) 
						{
							if (speed <= smallSteerAngleSpeed) 
							{
								maxSteerAngle = lowSpeedSteerAngle;
							} else 
							{
								maxSteerAngle = highSpeedSteerAngle;
							}
						} else 
						{
							maxSteerAngle = 30f;
						}

						// Steering narrows with speed. For an AI bike (maxSteerAngle 30) at 90
						// km/h, the ratio is 3, so full steer gives 30 / 3 × 0.75 = 7.5°. Below 30
						// km/h the ratio is 1, giving 22.5°.
						float speedMapRatio = Mathf.Clamp(speed / maxSteerAngle, 1f, maxSteerAngle);
						currentWheelCol.steerAngle = steer * (maxSteerAngle / speedMapRatio) * steerRatio;
					}
				}
			}

			if (engineAudio != null) 
			{
				if (GameController.instance.startRace) 
				{
					if (!GameController.instance.hasComplete) 
					{
						if (!isCrash) 
						{
							if (!engineAudio.isPlaying && GameData.isSoundOn) 
							{
								engineAudio.Play ();
							}
							if (accel > 0f) 
							{
								// Maps motorRPM from the idleRPM–gearUpRpm range onto a pitch of
								// 0.5–1.5; for example, 2350 RPM gives 0.5 + 1650 / 3300 = 1.0.
								// Volume moves 0.02 per step toward volumn.
								engineAudio.pitch = Mathf.Clamp (minPitch + (motorRPM - idleRPM) / (gearUpRpm - idleRPM), minPitch, maxPitch);
								engineAudio.volume = Mathf.MoveTowards(engineAudio.volume, volumn, 0.02f);
							} else 
							{
								// Without throttle, pitch follows speed instead: 75 km/h out of
								// 150 gives 1.0.
								engineAudio.pitch = Mathf.Clamp (minPitch + speed / motoMaxSpeed, minPitch, maxPitch);
							}

						} else 
						{
							if (engineAudio.isPlaying) 
							{
								engineAudio.Stop ();
							}
						}
					} else 
					{
						if (engineAudio.isPlaying) 
						{
							engineAudio.Stop ();
						}
					}
				} else 
				{
					// Before the race starts, only the player's engine sound can start, once
					// Loading.hasGet100 is set.
					if (!isAI && Loading.hasGet100 && !engineAudio.isPlaying && GameData.isSoundOn) 
					{
						engineAudio.Play ();
					}
				}
			}
		}
	}

	void FixedUpdate()
	{
		// Before the race, unless testTrackLength is set, the input is forced to no throttle with
		// the brake held, and drive then runs with those values.
		if (!GameController.instance.startRace && !GameController.instance.testTrackLength) 
		{
			accel = 0;
			brake = true;
		}

		drive ();
	}

	IEnumerator rebuildWheels()
	{
		// Waits a frame so the colliders destroyed in reset are gone before new ones are added;
		// the rest mirrors the wheel setup in Start.
		yield return 1;
		bool frontDrive = (currentDriver == WheelDriver.Front) || (currentDriver == WheelDriver.All);
		bool backDrive = (currentDriver == WheelDriver.Back) || (currentDriver == WheelDriver.All);
		wheels[0] = SetWheelParams(wheelFront, axleFront, maxSteerAngle, frontDrive, axleFront.localPosition.y);
		wheels[1] = SetWheelParams(wheelBack, axlelBack, 0f, backDrive, axlelBack.localPosition.y);
		wheelsReady = true;
		drive();
	}

	//·· Gearshifting ··//
	public void gearDown()
	{
		now = Time.timeSinceLevelLoad;

		// Accepted only once shiftDelay has passed. Shifting down can reach reverse (0), and the
		// gear-change dust plays only when the new gear is above 1.
		if (now >= shiftDelay)
		{
			if (currentGear > 0)
			{
				currentGear--;
				shiftDelay = now + 0.1f;
				if (!isAI && FXManager.instance != null && currentGear > 1) 
				{
					FXManager.instance.play (FXManager.ParticleType.ChangeGearDust);
				}
			}
		}
	}

	public void gearUp()
	{
		now = Time.timeSinceLevelLoad;

		if (now >= shiftDelay)
		{
			// Capped at the last index of gears; after a shift, further shifts are locked for 1 s.
			if (currentGear < gears.Length - 1)
			{
				currentGear++;
				shiftDelay = now + 1f;
				if (!isAI && FXManager.instance != null) 
				{
					FXManager.instance.play (FXManager.ParticleType.ChangeGearDust);
				}
			}
		}
	}

	public Vector3[] getMWayPoints()
	{
		// Returns the array itself, so any change a caller makes shows up here too.
		return mWayPoints;
	}

	/// <summary>
	/// Two cases. Going forward (or reversing while wrong way), the bike has passed the target when
	/// the vector from a point 80% along the previous→current segment to the bike points against
	/// current→previous. The cursor then advances and wraps, and the loop repeats against the new
	/// target waypoint itself. The opposite case steps the cursor backward while the bike is behind
	/// the previous point. Each step adjusts hasPassedPoint, and forward steps count toward the AI
	/// road change.
	/// </summary>
	private void getTarget()
	{
		previousTargetCursor = currentTargetCursor - 1;
		if (previousTargetCursor < 0) 
		{
			previousTargetCursor = wayPointsCount - 1;
		}
		targetToPreviousDirection = PublicTools.vector3ToVector2ExceptY(mWayPoints[previousTargetCursor] - mWayPoints[currentTargetCursor]);
		previousTotargetDirection = -targetToPreviousDirection;
		if ((!isWrongDirection && currentGear > 0) || (isWrongDirection && currentGear == 0)) 
		{
			targetToMotoDirection = PublicTools.vector3ToVector2ExceptY(myTransform.position - Vector3.Lerp(mWayPoints[previousTargetCursor], mWayPoints[currentTargetCursor], 0.8f));
			while (Vector2.Dot(targetToPreviousDirection, targetToMotoDirection) < 0f) 
			{
				currentTargetCursor ++;
				if (isAI) 
				{
					changeRoadHasCount++;
					if (changeRoadHasCount >= changeRoadCount) 
					{
						thisAi.getCurrentRoad ();
						changeRoadHasCount = 0;
					}
				}
				hasPassedPoint ++;
				if (currentTargetCursor >= wayPointsCount) 
				{
					currentTargetCursor = 0;

				}
				previousTargetCursor = currentTargetCursor - 1;
				if (previousTargetCursor < 0) 
				{
					previousTargetCursor = wayPointsCount - 1;
				}
				targetToPreviousDirection = PublicTools.vector3ToVector2ExceptY(mWayPoints[previousTargetCursor] - mWayPoints[currentTargetCursor]);
				targetToMotoDirection = PublicTools.vector3ToVector2ExceptY(myTransform.position - mWayPoints[currentTargetCursor]);
				previousTotargetDirection = -targetToPreviousDirection;
			}
		} else if ((isWrongDirection && currentGear > 0) || (!isWrongDirection && currentGear == 0)) 
		{
			previousToMotodirection = PublicTools.vector3ToVector2ExceptY(myTransform.position - mWayPoints[previousTargetCursor]);
			while (Vector2.Dot(previousTotargetDirection, previousToMotodirection) < 0f) 
			{
				currentTargetCursor --;
				hasPassedPoint --;
				if (currentTargetCursor < 0) 
				{
					currentTargetCursor = wayPointsCount - 1;
				}
				previousTargetCursor = currentTargetCursor - 1;
				if (previousTargetCursor < 0) 
				{
					previousTargetCursor = wayPointsCount- 1;
				}
				previousTotargetDirection = PublicTools.vector3ToVector2ExceptY(mWayPoints[currentTargetCursor] - mWayPoints[previousTargetCursor]);
				previousToMotodirection = PublicTools.vector3ToVector2ExceptY(myTransform.position - mWayPoints[previousTargetCursor]);
			}
		}
	}

	//·· Initialization ··//
	public void init()
	{
		// Loads the M, L and R waypoint lists for the current track. Each point is then marked a
		// bend when the angle to its neighbours falls below bendRoadAngleValue; a 90° corner gives
		// 90 and is marked. The cursors start so the first segment runs from the last point to
		// point 0.
		string wayPointName = TrackData.allTrack[GameController.instance.trackID].wayPointName;
		wayPointsCount = AIWayPointReader.getWayPointsCount("M" + wayPointName);
		mWayPoints = AIWayPointReader.getWayPoints("M" + wayPointName);
		lWayPoints = AIWayPointReader.getWayPoints("L" + wayPointName);
		rWayPoints = AIWayPointReader.getWayPoints("R" + wayPointName);
		isBendRoad = new bool[wayPointsCount];
		for (int i = 0; i < wayPointsCount; i++) 
		{
			isBendRoad[i] = false;
			int tempPreviousCursor = i - 1;
			int tempNextCursor = i + 1;
			if (tempPreviousCursor < 0) 
			{
				tempPreviousCursor = wayPointsCount - 1;
			}
			if (tempNextCursor >= wayPointsCount) 
			{
				tempNextCursor = 0;
			}
			Vector2 tempV = PublicTools.vector3ToVector2ExceptY(mWayPoints[tempNextCursor] - mWayPoints[i]);
			Vector2 tempV2 = PublicTools.vector3ToVector2ExceptY(mWayPoints[tempPreviousCursor] - mWayPoints[i]);
			if (Vector2.Angle(tempV, tempV2)	 < bendRoadAngleValue) 
			{
				isBendRoad[i] = true; 

			} 
		}	
		currentTargetCursor = 0;
		previousTargetCursor = wayPointsCount - 1;
		originIsAI = isAI;
		hasCompleteRace = false;
		thisAi = GetComponent<AIControl>();
	}

	private bool recogniseDirection()
	{
		// True when the bike's horizontal forward is more than 90° away from the previous→current
		// segment direction.
		return Vector2.Dot(PublicTools.vector3ToVector2ExceptY(myTransform.forward), previousTotargetDirection) < 0f;
	}

	//·· Resets all of our values back to zero ··//
	public void reset()
	{
		// Cleared before the colliders are destroyed so drive skips until rebuildWheels sets it
		// again. Destroy takes effect at the end of the frame, so the old colliders can still be
		// written below.
		wheelsReady = false;
		if (originIsAI) 
		{
			motoAngleZLerpSpeed = 0.002f;
		} else 
		{
			motoAngleZLerpSpeed = 0.01f;
		}
		currentMaxSpeed = motoMaxSpeed;
		hasCompleteRace = false;
		isCrash = false;
		curTorque = 0f;
		isAI = originIsAI;
		if (!isAI) 
		{
			GetComponent<AIControl>().enabled = false;
		}
		currentGear = 1;
		motorRPM = 0f;
		speedRpm = 0f;
		newTorque = 0f;
		curTorqueCol = 0f;
		hasPassedPoint = 0f;
		changeRoadHasCount = 0;
		speed = 0f;
		steer2 = 0f;
		curRotation = 0f;
		wantedRPM = 0f;
		hasPassedLaps = 0;
		currentTargetCursor = 0;
		previousTargetCursor = wayPointsCount - 1;
		isWrongDirection = false;
		willPassTerminal = false;
		willPassHalfWay = true;

		myTransform.position = originPos;
		myTransform.eulerAngles = originAngle;

		setAngularDrag();
		steerRot = motoSteer.localEulerAngles;
		Destroy(wheels[0].wheelCol.gameObject);
		Destroy(wheels[1].wheelCol.gameObject);
		StartCoroutine(rebuildWheels());
		steer = 0f;
		steer2 = 0f;
		accel = 0f;
		brake = false;

		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		wheels[0].wheelCol.motorTorque = 0f;
		wheels[1].wheelCol.motorTorque = 0f;
		// Set directly here; once the wheels are ready, drive overwrites it from shiftCentre.
		myRigidbody.centerOfMass = -0.25f * Vector3.up;
		deltamove = Vector3.zero;
		distance = 0f;
		hasPassedTime = 0f;
	}

	//·· Resets our vehicle back above ground if it crashed ··//
	public void resetAfterCrash()
	{
		// Projects previousToMotodirection onto targetToPreviousDirection (length × cosine of the
		// angle). Its ratio to the segment length is the Lerp fraction between the two waypoints,
		// and Vector3.Lerp clamps that fraction to the 0–1 range.
		isoToPreviousDis = Mathf.Cos(Vector2.Angle(previousToMotodirection, targetToPreviousDirection) * Mathf.Deg2Rad) * previousToMotodirection.magnitude;
		tempPos = Vector3.Lerp(mWayPoints[previousTargetCursor], mWayPoints[currentTargetCursor], isoToPreviousDis / targetToPreviousDirection.magnitude);
		tempPos += Vector3.up * 0.2f;
		// Two 0.2 offsets lift the bike 0.4 above the path before it is turned toward the next
		// waypoint and stopped with the brake held.
		myRigidbody.position = tempPos + Vector3.up * 0.2f;

		nextCursor = currentTargetCursor + 1;
		if (nextCursor >= wayPointsCount) 
		{
			nextCursor = 0;
		}
		
		myTransform.LookAt(mWayPoints[nextCursor]);

		myRigidbody.velocity = Vector3.zero;
		myRigidbody.angularVelocity = Vector3.zero;
		steer = 0f;
		brake = true;
		accel = 0f;
	}

	public void resetControlData()
	{
		steer = 0f;
		accel = 0f;
		brake = false;
	}

	public void setAngularDrag()
	{
		// Zero angular drag lets a crashed bike tumble freely, while 10 damps its rotation during
		// normal riding.
		if (isCrash) {
			myRigidbody.angularDrag = 0f;
		} else {
			myRigidbody.angularDrag = 10f;
		}
	}

	private WheelCollider setCol(WheelCollider currentCol)
	{
		currentCol.suspensionDistance = suspensionDis;
		// JointSpring and WheelFrictionCurve are structs, so each is copied, edited and assigned
		// back; editing the property directly would not change the collider.
		JointSpring wheelSpring = currentCol.suspensionSpring;
		wheelSpring.spring = springs;
		wheelSpring.damper = damperNum;
		currentCol.suspensionSpring = wheelSpring;
		if (!AutomaticWheelRadius) 
		{
			currentCol.radius = wheelRadius;
		}
		wheelRadius = currentCol.radius;
		currentCol.mass = wheelWeight;
		WheelFrictionCurve tempFriction = currentCol.forwardFriction;
		tempFriction.asymptoteValue = 5000f;
		tempFriction.extremumSlip = 2f;
		tempFriction.asymptoteSlip = 20f;
		tempFriction.stiffness = stiffness;
		currentCol.forwardFriction = tempFriction;
		tempFriction = currentCol.sidewaysFriction;
		tempFriction.asymptoteValue = 7500f;
		tempFriction.asymptoteSlip = 2f;
		tempFriction.stiffness = swyStiffness;
		currentCol.sidewaysFriction = tempFriction;
		return currentCol;
	}

	public void setMassCenter()
	{
		// A crash raises the centre of mass directly; otherwise shiftCentre is reset, and drive
		// applies it on each step.
		if (isCrash) {
			myRigidbody.centerOfMass = Vector3.up * 0.5f;
		} else {
			shiftCentre = new Vector3(0f, -0.25f, 0f);
		}
	}

	public void setMotoAttribute(int motoID, bool ai)
	{
		// The upgrade level always comes from the player's current moto, whatever motoID is
		// passed; stat indices 0, 4 and 2 give speed, brake and torque.
		int motoLevel = GameData.motoLevel[GlobalData.currentPlayerMotoID];
		motoMaxSpeed = MotoData.getCurrentMotoValue (motoID, 0, motoLevel);
		brakeTorque = MotoData.getCurrentMotoValue (motoID, 4, motoLevel);
		motoTorque = MotoData.getCurrentMotoValue (motoID, 2, motoLevel);
		currentMaxSpeed = motoMaxSpeed;
	}

	private WheelData SetWheelParams(Transform wheel, Transform axle, float maxSteer, bool motor, float curY)
	{
		WheelData tempData = new WheelData();
		// The collider sits on a new child object at the wheel's position and the body's rotation.
		// A temporary WheelCollider on the wheel object supplies the radius and is then destroyed.
		// The curY argument is replaced by the axle's local y.
		GameObject wheelCol = new GameObject("WheelCollider");
		wheelCol.transform.parent = transform;
		wheelCol.transform.position = wheel.position;
		wheelCol.transform.eulerAngles = transform.eulerAngles;
		curY = axle.localPosition.y;
		
		wheel.gameObject.AddComponent<WheelCollider>();
		WheelCollider tempWheelCollider =  wheelCol.AddComponent<WheelCollider>();
		tempWheelCollider.transform.localScale = wheel.localScale;
		tempWheelCollider.radius = wheel.GetComponent<WheelCollider>().radius;
		Destroy(wheel.transform.GetComponent<WheelCollider>());
		tempWheelCollider.motorTorque = 0f;
		tempWheelCollider = setCol(tempWheelCollider);
		tempData.wheelTransform = wheel;
		tempData.startPos = axle.transform.localPosition;
		tempData.wheelRotationX = 0f;
		tempData.axle = axle;
		tempData.maxSteer = maxSteer;
		tempData.motor = motor;
		tempData.curLocalPosY = curY;
		tempData.wheelCol = tempWheelCollider;
		
		return tempData;
	}

	private struct WheelData
	{
		public Transform wheelTransform;
		public Vector3 startPos;
		public float wheelRotationX;
		public WheelCollider wheelCol;
		public Transform axle;
		public float maxSteer;
		public bool motor;
		public float curLocalPosY;
	}

	/// <summary>
	/// Replaced in Start by GameController's source for a player bike; an AI bike keeps whatever
	/// the inspector set.
	/// </summary>
	public AudioSource engineAudio;

	/// <summary>
	/// Caches components and records the start pose that reset returns to, then builds both wheels
	/// and runs drive once. AI bikes lean more slowly (0.005) than the player (0.01).
	/// </summary>
	void Start()
	{
		myTransform = transform;
		myRigidbody = GetComponent<Rigidbody>();
		originPos = myTransform.position;
		originAngle = myTransform.eulerAngles;
		oldPos = transform.position;

		setAngularDrag();
		hasPassedLaps = 0;
		willPassTerminal = false;
		willPassHalfWay = true;
		isWrongDirection = false;
		wheels = new WheelData[2];
		steerRot = motoSteer.localEulerAngles;

		bool frontDrive = (currentDriver == WheelDriver.Front) || (currentDriver == WheelDriver.All);
		bool backDrive = (currentDriver == WheelDriver.Back) || (currentDriver == WheelDriver.All);
		wheels[0] = SetWheelParams(wheelFront, axleFront, maxSteerAngle, frontDrive, axleFront.localPosition.y);
		wheels[1] = SetWheelParams(wheelBack, axlelBack, 0f, backDrive, axlelBack.localPosition.y);
		if (isAI) 
		{
			motoAngleZLerpSpeed = 0.005f;
		} else 
		{
			motoAngleZLerpSpeed = 0.01f;
		}

		if (!isAI) 
		{
			engineAudio = GameController.instance.engineAudio;
		}

		wheelsReady = true;
		drive();
	}

	void Update()
	{
		// Nothing here runs while the track length is being tested.
		if (!GameController.instance.testTrackLength) {
			// Time, distance and the per-frame move are only accumulated while the race is
			// running, not yet completed, and the bike has not crashed.
			if (GameController.instance.startRace && !hasCompleteRace) {
				if (!GameController.instance.hasComplete) {
					if (!isCrash) {
						hasPassedTime += Time.deltaTime;
						distance += myRigidbody.velocity.magnitude * Time.deltaTime;
						deltamove = myTransform.position - oldPos;
						oldPos = myTransform.position;
					}
				}
			}
            
			if (!isAI && FXManager.instance != null) 
			{
				if (FXManager.instance.dustParticle != null) 
				{
					dustAngle = FXManager.instance.dustParticle.transform.eulerAngles;
					FXManager.instance.dustParticle.transform.position = dustPlayPoint.position;
					// Keeps the dust emitter at dustPlayPoint and faces it backward (yaw + 180)
					// while keeping its own pitch and roll.
					FXManager.instance.dustParticle.transform.eulerAngles = new Vector3 (dustAngle.x, myTransform.eulerAngles.y + 180, dustAngle.z);
				}

				if (!FXManager.instance.isPlayingBrakeDust) 
				{
					// Brake dust starts on reverse input above 0.1 km/h in a gear above 1, and
					// stops once input returns to zero or the bike nearly stops.
					if (accel < 0f && speed > 0.1f && currentGear > 1) 
					{
						FXManager.instance.play (FXManager.ParticleType.BrakeDust);
					}
				} else 
				{

					if (PublicTools.isFloatEqual (0, accel) || speed < 0.1f) 
					{
						FXManager.instance.stop (FXManager.ParticleType.BrakeDust);
					}
				}
			}

			// Converts m/s to km/h; getTarget and drive compare this value against their km/h
			// thresholds.
			speed = myRigidbody.velocity.magnitude * 3.6f;
			getTarget ();
			if (!isAI) {
				isWrongDirection = recogniseDirection ();
			}
		}
	}
}
