// Stand-in for NGUI's EventDelegate: a callback kept in a list and executed later.
public class EventDelegate {
	public delegate void Callback();

	Callback callback;

	public EventDelegate() { }

	public EventDelegate(Callback call) {
		callback = call;
	}

	public void Execute() {
		if (callback != null) callback();
	}
}
