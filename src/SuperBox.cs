/*
 * A box that drops onto the cake, stands, and, if winged, hops on a timer. modify removes panels
 * and triggers by box type and picks the skin, drop turns physics on, and landing on a cake-tagged
 * collider marks it standing and fires BoxReady. Kitty events from MainLogic change its triggers,
 * constraints and velocity. reset hides it as Inactive and kinematic with every part restored. Its
 * first call also registers events and reads the start altitude, so reset must come before
 * setStartPos.
 */
using UnityEngine;

using Dratetix;

public class SuperBox : MonoBehaviour, ICachable {
	public enum State {
		Inactive,
		Created,
		Falling,
		Standing,
		Sliding,
		Jumping,
		HitBox,
		SmashKitty,
		FlyAway
	}
	public Animator[] wingAnims;
	public AudioSource hopSfx;
	public GameObject frontPanel;
	public GameObject backPanel;
	public GameObject topFlaps;
	public BoxTopTrigger topTrigger;
	public GameObject topPanel;
	public GameObject frontFlaps;
	public GameObject backFlaps;
	public BoxFrontTrigger frontTrigger;
	public BoxBackTrigger backTrigger;
	public GameObject wingsGroup;
	public Material boxMaterial;
	public BoxBottomTrigger bottomCollider;
	public GameObject edgeColliderObj;
	public GameObject[] flapGroups;
	/// <summary>
	/// Fraction of the kitty's horizontal velocity moved into the box when the kitty slides into
	/// it.
	/// </summary>
	public float speedRatio = 0.5f;
	public float jumpForce = 20.0f;
	/// <summary>
	/// Scales jumpForce for Jump-type boxes; a value of 0.5 halves the upward velocity change.
	/// </summary>
	public float jumpTypeRatio = 0.5f;
	public int id;
	public State state;
	protected BoxDesc desc;
	protected static readonly string cakeTag = "Cake";
	protected static readonly string kittyTag = "Kitty";
	protected bool canJump = true;
	protected Vector3 tempPos;
	protected Vector3 courseDirect;
	protected int courseDirectIdx;
	/// <summary>
	/// Seconds a standing winged box waits between hops, refreshed from MainLogic on every reset.
	/// </summary>
	public float jumpInterval;
	protected float startAltitude;
	private bool initialized;
	private bool shouldSetBottomTrigger;

	public bool IsActive {
		get { return state != State.Inactive; }
	}

	public void setActive(bool active) {
		if (!active) { reset(); }
	}

	public void reset() {
		initialize();

		frontPanel.SetActive(true);
		backPanel.SetActive(true);
		topFlaps.SetActive(true);
		topTrigger.gameObject.SetActive(true);
		topPanel.SetActive(true);
		frontFlaps.SetActive(true);
		backFlaps.SetActive(true);
		frontTrigger.gameObject.SetActive(true);
		backTrigger.gameObject.SetActive(true);
		wingsGroup.SetActive(false);

		turnOnBottomGroup(true);

		// Velocities are zeroed before toggleRigidbody makes the body kinematic, so a reused box
		// carries no motion.
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;

		resetFlaps();

		toggleRigidbody(false);
		frontTrigger.toggleTrigger(false);
		frontTrigger.reset(this);
		backTrigger.reset(this);
		bottomCollider.reset(this);
		topTrigger.reset(this);

		jumpInterval = MainLogic.getInstance().getJumpInterval();
		canJump = true;
		state = State.Inactive;
		gameObject.SetActive(false);
	}

	public void toggleRigidbody(bool turnOn) {
		// Applies to every Flaps child, and the box body becomes kinematic when turnOn is false.
		Flaps[] flaps = gameObject.GetComponentsInChildren<Flaps>();
		foreach (Flaps flap in flaps) {
			flap.toggleRigidbody(turnOn);
		}
		rigidbody.isKinematic = !turnOn;
	}

	public void resetFlaps() {
		Flaps[] flaps = gameObject.GetComponentsInChildren<Flaps>();
		foreach (Flaps flap in flaps) {
			flap.reset();
		}
	}

	public void setDirection(Course course) {
		courseDirect = course.Direction;
		courseDirectIdx = course.DirectionIdx;
	}

	public bool HasWings {
		get { 
			if (desc == null) { return false; }
			return desc.attachment == BoxDesc.Attachment.Wings;
		}
	}

	public BoxDesc Description {
		get { return desc; }
	}

	public void postCreation() {
		state = State.Created;
	}

	public void setStartPos(Vector3 pos) {
		tempPos = pos;
		// Keeps the x and z of pos but always uses the configured altitude, which is zero until
		// initialize has run.
		tempPos.y = startAltitude;
		transform.position = tempPos;
	}

	public void setRotation(Course course) {
		// Rotates from the current forward toward the course direction, applying the quaternion's
		// Euler angles in local space.
		Quaternion rot = Quaternion.FromToRotation(transform.forward, course.Direction);
		transform.Rotate(rot.eulerAngles);
	}

	public void modify(BoxDesc desc) {
		this.desc = desc;

		// Slide boxes lose the front and back panels, top flaps and top trigger. Jump boxes lose
		// the front and back flaps, top panel, front and back triggers and bottom colliders. reset
		// restores all of them.
		switch (desc.type) {
		case BoxDesc.BoxType.Slide:
			frontPanel.SetActive(false);
			backPanel.SetActive(false);
			topFlaps.SetActive(false);
			topTrigger.gameObject.SetActive(false);
			break;
		case BoxDesc.BoxType.Jump:
			frontFlaps.SetActive(false);
			backFlaps.SetActive(false);
			topPanel.SetActive(false);
			frontTrigger.gameObject.SetActive(false);
			backTrigger.gameObject.SetActive(false);
			bottomCollider.gameObject.SetActive(false);
			edgeColliderObj.SetActive(false);
			break;
		}

		if (HasWings) {
			boxMaterial.mainTexture = MainLogic.getInstance().getBoxSkin(1);
			wingsGroup.SetActive(true);
		} else { boxMaterial.mainTexture = MainLogic.getInstance().getBoxSkin(0); }
	}

	public void destroy() {
		Destroy(gameObject);
	}

	public void drop() {
		// The bottom colliders are re-enabled before physics starts, so the landing collider is
		// present while the box falls.
		turnOnBottomGroup(true);
		state = State.Falling;
		gameObject.SetActive(true);
		toggleRigidbody(true);
	}

	public void jump() {
		// Jump-type boxes get jumpForce times jumpTypeRatio, for example 20 * 0.5 = 10 units of
		// upward velocity change; Slide boxes get the full 20. Other types add no force but still
		// animate and switch to Jumping.
		switch (desc.type) {
		case BoxDesc.BoxType.Slide:
			rigidbody.AddForce(Vector3.up * jumpForce, ForceMode.VelocityChange);
			break;
		case BoxDesc.BoxType.Jump:
			rigidbody.AddForce(Vector3.up * jumpForce * jumpTypeRatio, ForceMode.VelocityChange);
			break;
		}
		if (desc.type == BoxDesc.BoxType.Slide) {
			// Slide boxes turn back on the bottom colliders that landing switched off.
			turnOnBottomGroup(true);
		}

		wingAnims[0].Play("Flapping");
		wingAnims[1].Play("Flapping");
		hopSfx.Play();
		state = State.Jumping;
	}

	private float jumpTicks = 0;
	private float bumpTicks = 0;
	private int count = 0;
	
	void Update() {
		switch (state){
			case State.Standing:
				// Only winged boxes that are still allowed to jump count time while standing.
				if (canJump && desc != null && desc.attachment == BoxDesc.Attachment.Wings){
					jumpTicks += Time.deltaTime;
					if (jumpTicks >= jumpInterval){
						jumpTicks = 0;
						jump();
					}
				}
			break;
			case State.HitBox:
				bumpTicks += Time.deltaTime;
				// The HitBox state lasts one second, then BoxBumpedEnd reports the box standing
				// again.
				if (bumpTicks >= 1){
					state = State.Standing;
					MainLogic.Events.trigger(EventName.BoxBumpedEnd, this, this);
				}
			break;
		}
	}

	void OnCollisionEnter(Collision other) {
		if (state == State.HitBox) { return; }
		if (other.collider.tag == cakeTag) {
			// Landing on the cake turns off the bottom colliders and reports the box id through
			// BoxReady.
			turnOnBottomGroup(false);
			state = State.Standing;
			MainLogic.Events.trigger(EventName.BoxReady, this, id);
			MainLogic.getInstance().getBoxLandSfx().Play();
		}
	}

	void OnDestroy() {
		unregisterEvents();
	}

	public void applyConstraints() {
		rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;

		rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
	}

	/// <summary>
	///  for kitty dangling
	/// </summary>
	private void removeConstraints() {
		// Replaces all constraints and leaves only Y rotation frozen.
		rigidbody.constraints = RigidbodyConstraints.FreezeRotationY;
	}

	/// <summary>
	///  Toggling the collider detecting cat landing 
	/// </summary>
	/// <param name="turnOn">If set to <c>true</c> turn on.</param>
	private void turnOnBottomGroup(bool turnOn) {
		bottomCollider.gameObject.SetActive(turnOn);
		edgeColliderObj.SetActive(turnOn);
	}

	private void initialize() {
		if (!initialized) {
			registerEvents();
			startAltitude = MainLogic.getInstance().config.fruitStartAltitude;
			// A center of mass lowered to -2 on y keeps the box from tipping easily.
			rigidbody.centerOfMass = new Vector3(0, -2f, 0);
			initialized = true;
		}		
	}

	private void registerEvents() {
		// Registration is skipped when MainLogic has no event manager, but initialized still
		// becomes true, so it is not retried.
		if (MainLogic.Events != null) {
			MainLogic.Events.register(EventName.KittySlideBegin, new EventManager.EventHandler(onKittySlide));
			MainLogic.Events.register(EventName.BoxCrashKittyBegin, new EventManager.EventHandler(onFallOnKitty));
			MainLogic.Events.register(EventName.KittySlideIntoBox, new EventManager.EventHandler(onSlideIntoBox));
			MainLogic.Events.register(EventName.KittyFallIntoBox, new EventManager.EventHandler(onFallIntoBox));
			MainLogic.Events.register(EventName.KittyJumpBegin, new EventManager.EventHandler(onKittyJump));
			MainLogic.Events.register(EventName.KittyRunBegin, new EventManager.EventHandler(onKittyRun));
		}
	}

	private void unregisterEvents() {
		if (MainLogic.Events != null) {
			MainLogic.Events.unregister(EventName.KittySlideBegin, new EventManager.EventHandler(onKittySlide));
			MainLogic.Events.unregister(EventName.BoxCrashKittyBegin , new EventManager.EventHandler(onFallOnKitty));
			MainLogic.Events.unregister(EventName.KittyFallIntoBox, new EventManager.EventHandler(onFallIntoBox));
			MainLogic.Events.unregister(EventName.KittySlideIntoBox, new EventManager.EventHandler(onSlideIntoBox));
			MainLogic.Events.unregister(EventName.KittyJumpBegin, new EventManager.EventHandler(onKittyJump));
			MainLogic.Events.unregister(EventName.KittyRunBegin, new EventManager.EventHandler(onKittyRun));
		}
	}

	private void clearVerticalSpeed() {
		Vector3 vel = rigidbody.velocity;
		vel.y = 0;
		rigidbody.velocity = vel;
	}

	#region Event Handlers
	private void onKittyRun(object sender, object args) {
		removeConstraints();
	}

	private void onKittySlide(object sender, object args) {
		frontTrigger.toggleTrigger(true);
	}

	private void onKittyJump(object sender, object args) {
		frontTrigger.toggleTrigger(true);
	}

	private void onKittyHitBox(object sender, object args) {
		state = State.HitBox;
		bumpTicks = 0;
	}

	private void onFallOnKitty(object sender, object args) {
		// Every box receives each broadcast, so these handlers act only when args is this box.
		if (args != this) { return; }
		jump();
	}

	private void onSlideIntoBox(object sender, object args) {
		if (args != this) { return; }
		NeoKitty cat = (NeoKitty)sender;
		rigidbody.velocity = Vector3.zero;
		// Example: a cat velocity of (10, 3, 0) with speedRatio 0.5 gives (5, 0, 0), which is
		// taken off the cat and given to the zeroed box.
		Vector3 catVel = cat.rigidbody.velocity * speedRatio;
		catVel.y = 0;
		cat.rigidbody.AddForce(-catVel, ForceMode.VelocityChange);
		rigidbody.AddForce(catVel, ForceMode.VelocityChange);
		// A box the kitty slid or fell into stops its winged hops.
		canJump = false;
		state = State.Sliding;
	}

	private void onFallIntoBox(object sender, object args) {
		if (args != this) { return; }
		canJump = false;
	}
	#endregion
}
