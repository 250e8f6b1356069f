/// <summary>
/// Shared callback delegate types: a generic Listener family overloaded by arity from zero to four
/// parameters, a value-returning ListenerReturn, and small loader and smoke contracts.
/// </summary>
public delegate void Finish(string self);

public delegate void HttpListener(HttpLoader http);

public delegate void TouchListener(TouchData data);

public delegate void Listener();
public delegate Type ListenerReturn<Type>();
public delegate void Listener<Type>(Type type);
public delegate void Listener<Type, Arg>(Type type, Arg arg);
public delegate void Listener<Arg0, Arg1, Arg2>(Arg0 arg0, Arg1 arg1, Arg2 arg2);
public delegate void Listener<Arg0, Arg1, Arg2, Arg3>(Arg0 arg0, Arg1 arg1, Arg2 arg2, Arg3 arg3);

public interface ICustomLoader
{
	bool ready { get; }
	void startLoad();
}

public interface ISmoke
{
	void start(Listener<Smoke> endHandler, float time);
}
