// Stand-in for NGUI's UIToggle (a checkbox) and EventDelegate (a method bound by name with parameters).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	// The toggle whose onChange delegates are running.
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mValue;

	public virtual bool value
	{
		get { return mValue; }
		set {
			if (mValue == value) return;
			mValue = value;
			UIToggle prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	// A click (UICamera.Press) flips the check.
	protected virtual void OnClick()
	{
		if (enabled) value = !value;
	}
}

public class EventDelegate
{
	public class Parameter
	{
		public object obj;
	}

	MonoBehaviour target;
	MethodInfo method;
	public Parameter[] parameters;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		parameters = new Parameter[method.GetParameters().Length];
		for (int i = 0; i < parameters.Length; i++) parameters[i] = new Parameter();
	}

	public void Execute()
	{
		object[] args = new object[parameters.Length];
		for (int i = 0; i < args.Length; i++) args[i] = parameters[i].obj;
		method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
	}

	public static void Execute(List<EventDelegate> list)
	{
		// A copy, so a delegate may change the list while it runs.
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}
