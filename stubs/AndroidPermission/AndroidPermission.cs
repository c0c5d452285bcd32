// Stand-in for the Android permission-check plug-in's AndroidPermission class (Java package
// com.aoneg.unity.permissioncheck): a plain device on which every permission is granted.
//
// The callbacks carry the game's own event-argument classes (Dxx.Util.CheckEventArgs, ErrorEventArgs,
// ResultEventArgs in src/Dxx/Util/PermissionEventArgs.cs), which this assembly cannot see. So each callback is
// kept as a Delegate (a handler taking one such argument, e.g. Action<Dxx.Util.ResultEventArgs>), and the
// argument is made from the handler's own parameter type, with its properties (requestCode, permission,
// denined, granted, message) filled by name.
using System;
using System.Reflection;
using UnityEngine;

public class AndroidPermission
{
	public Delegate OnCheckExplainAction;      // (CheckEventArgs) the user should be told why first
	public Delegate OnCheckNonExplainAction;   // (CheckEventArgs) not granted, may be asked for directly
	public Delegate OnCheckAlreadyAction;      // (CheckEventArgs) already granted
	public Delegate OnCheckFailedAction;       // (ErrorEventArgs) the check failed
	public Delegate OnResultAction;            // (ResultEventArgs) the answer to a request

	public void Init()
	{
		Debug.Log("[Permission] ready: every permission is granted");
	}

	// The permissions of the list that are not granted: none.
	public string[] DeninedPermissions(string[] permissions)
	{
		return new string[0];
	}

	public void RequestPermissions(string[] permissions, int requestCode)
	{
		Debug.Log("[Permission] granted: " + string.Join(", ", permissions));
		Raise(OnResultAction, ("requestCode", requestCode), ("denined", new string[0]), ("granted", permissions));
	}

	public void RequestPermission(string permission, int requestCode)
	{
		RequestPermissions(new[] { permission }, requestCode);
	}

	// Explains why the permission is needed, then asks for it.
	public void ShowDialog(string permission, int requestCode, string title, string message)
	{
		Debug.Log("[Permission] dialog \"" + title + "\": " + message);
		RequestPermission(permission, requestCode);
	}

	static void Raise(Delegate callback, params (string name, object value)[] values)
	{
		if (callback == null) return;
		Type argsType = callback.Method.GetParameters()[0].ParameterType;
		object args = Activator.CreateInstance(argsType);
		foreach (var (name, value) in values)
		{
			PropertyInfo property = argsType.GetProperty(name);
			if (property != null) property.SetValue(args, value);
		}
		callback.DynamicInvoke(args);
	}
}
