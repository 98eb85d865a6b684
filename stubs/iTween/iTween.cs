// Stand-in for the iTween plugin: MoveTo, ScaleTo and ShakePosition each add an iTween component to their
// object, which moves it every frame (an object with a Rigidbody in each physics step, with MovePosition) and
// sends the "onupdate" and "oncomplete" method names to the object.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	enum Kind { Move, Scale, Shake }

	Kind kind;
	Vector3 from, to;	// for a shake, "to" is the amount
	float time, passed;
	string easeType, onUpdate, onComplete;
	bool ignoreTimeScale, stopped;
	Rigidbody body;	// when the object has one, it is moved in the physics step

	// Pairs of key and value.
	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	// Readies an object for tweens; nothing needs doing ahead here.
	public static void Init(GameObject target) {
	}

	// To "position", or to "x", "y", "z" (each kept when missing), in world space.
	public static void MoveTo(GameObject target, Hashtable args) {
		Vector3 pos = args.ContainsKey("position") ? (Vector3)args["position"] : target.transform.position;
		pos.x = Get(args, "x", pos.x);
		pos.y = Get(args, "y", pos.y);
		pos.z = Get(args, "z", pos.z);
		Launch(target, args, Kind.Move, target.transform.position, pos);
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		Launch(target, args, Kind.Scale, target.transform.localScale, (Vector3)args["scale"]);
	}

	// Shakes by up to "amount", less as time passes, then puts the object back where it started.
	public static void ShakePosition(GameObject target, Hashtable args) {
		Launch(target, args, Kind.Shake, target.transform.position, (Vector3)args["amount"]);
	}

	public static void Stop(GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>()) {
			tween.stopped = true;
			Destroy(tween);
		}
	}

	public static void Pause(GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>())
			tween.enabled = false;
	}

	public static void Resume(GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>())
			tween.enabled = true;
	}

	static float Get(Hashtable args, string key, float otherwise) {
		return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : otherwise;
	}

	// A new tween replaces one of the same kind on the object.
	static void Launch(GameObject target, Hashtable args, Kind kind, Vector3 from, Vector3 to) {
		foreach (iTween old in target.GetComponents<iTween>()) {
			if (old.kind != kind) continue;
			old.stopped = true;
			Destroy(old);
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.from = from;
		tween.to = to;
		tween.time = Get(args, "time", 1f);
		tween.easeType = args["easetype"] as string;
		tween.onUpdate = args["onupdate"] as string;
		tween.onComplete = args["oncomplete"] as string;
		tween.ignoreTimeScale = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
		tween.body = target.GetComponent<Rigidbody>();
	}

	void Update() {
		if (body == null) Tick(ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
	}

	void FixedUpdate() {
		if (body != null) Tick(Time.deltaTime);
	}

	void Tick(float delta) {
		if (stopped) return;
		passed += delta;
		float ratio = time > 0f ? Mathf.Min(passed / time, 1f) : 1f;
		// "linear" and "easeInQuad" are the eases the scripts use.
		float eased = easeType == "easeInQuad" ? ratio * ratio : ratio;
		if (kind == Kind.Move) {
			if (body != null) body.MovePosition(from + (to - from) * eased);
			else transform.position = from + (to - from) * eased;
		} else if (kind == Kind.Scale) {
			transform.localScale = from + (to - from) * eased;
		} else {
			float left = 1f - ratio;
			transform.position = from + new Vector3(Random.Range(-to.x, to.x) * left, Random.Range(-to.y, to.y) * left, Random.Range(-to.z, to.z) * left);
		}
		if (onUpdate != null) SendMessage(onUpdate);
		if (ratio < 1f) return;
		stopped = true;
		Destroy(this);
		if (onComplete != null) SendMessage(onComplete);
	}
}
