/*
 * Runs a callback after a delay, using a pooled AlarmObject from AlarmManager. The generic
 * versions store the arguments in a small proxy whose execute fits the parameterless Listener. The
 * arguments are captured when the alarm starts. With autoDispose true, the object goes back to the
 * pool after the alarm fires.
 */
using UnityEngine;

public static class Alarm{
	/// <summary>
	/// Start alarm with Listener.
	/// </summary>
	public static AlarmObject start(Listener method,float time,bool autoDispose = true){
		AlarmObject alarm = AlarmManager.of.getAlarmObject();
		alarm.initialize(method,time,autoDispose);

		return alarm;
	}
}

public static class Alarm<Arg>{
	/// <summary>
	/// Start alarm with arg(Listener<Arg>).
	/// </summary>
	public static AlarmObject start(Listener<Arg> method, Arg arg ,float time,bool autoDispose = true){
		AlarmPoxy<Arg> proxy = new AlarmPoxy<Arg>();
		proxy.listener = method;
		proxy.arg = arg;

		AlarmObject alarm = AlarmManager.of.getAlarmObject();
		// proxy.execute becomes the parameterless callback, so the stored argument reaches the
		// listener when the delay ends.
		alarm.initialize(proxy.execute,time,autoDispose);

		return alarm;
	}

	public class AlarmPoxy<T1>{
		public Listener<T1> listener;
		public T1 arg;

		public void execute(){
			listener(arg);
		}
	}
}

public static class Alarm<Arg0,Arg1>{
	/// <summary>
	/// Start alarm with args(Listener<Arg0,Arg1>).
	/// </summary>
	public static AlarmObject start(Listener<Arg0,Arg1> method, Arg0 arg0,Arg1 arg1,float time,bool autoDispose = true){
		AlarmPoxy<Arg0,Arg1> proxy = new AlarmPoxy<Arg0,Arg1>();
		proxy.listener = method;
		proxy.arg0 = arg0;
		proxy.arg1 = arg1;

		AlarmObject alarm = AlarmManager.of.getAlarmObject();
		alarm.initialize(proxy.execute,time,autoDispose);

		return alarm;
	}

	public class AlarmPoxy<T2,T3>{
		public Listener<T2,T3> listener;
		public T2 arg0;
		public T3 arg1;

		public void execute(){
			listener(arg0,arg1);
		}
	}
}
