using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The forms share one display: run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Reaches a form's own members as its designer code joins them.</summary>
static class Forms
{
	/// <summary>
	/// Designer fields and handlers are private, so private and static members are searched too.
	/// </summary>
	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	public static T Get<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, All).GetValue(o);
	}

	public static void Set(object o, string name, object value)
	{
		o.GetType().GetField(name, All).SetValue(o, value);
	}

	static Exception failure;

	public static object Call(object o, string name, params object[] args)
	{
		try
		{
			return o.GetType().GetMethod(name, All).Invoke(o, args);
		}
		catch (TargetInvocationException e)
		{
			// Unwraps the reflection wrapper, so Assert.Throws and StartsWith see the handler's
			// own exception.
			throw e.InnerException;
		}
		finally
		{
			// A failure caught in an Answer callback replaces any result or exception of this
			// call. It is cleared before it is thrown, so the next Call does not throw it again.
			Exception e = failure;
			failure = null;
			if (e != null)
				throw e;
		}
	}

	/// <summary>Raises a handler that takes (sender, EventArgs).</summary>
	public static void Click(object o, string handler)
	{
		Call(o, handler, null, EventArgs.Empty);
	}

	/// <summary>Acts on the next modal dialog the form opens, as its user would; a failure there
	/// closes the dialog and is thrown by the Call that opened it.</summary>
	public static void Answer(Action<Form> act)
	{
		// A Forms timer ticks on the UI thread, and the modal loop keeps that thread pumping while
		// ShowDialog blocks the Call.
		Timer timer = new Timer();
		timer.Interval = 100;
		timer.Tick += delegate
		{
			// Newest form first.
			for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
			{
				Form f = Application.OpenForms[i];
				if (f.Modal && f.Visible)
				{
					// Stopped before act runs, so a slow act is not entered again by a later tick.
					timer.Stop();
					try
					{
						act(f);
					}
					catch (Exception e)
					{
						failure = e;
						// Closing ends ShowDialog, so the blocked Call returns and throws the
						// failure.
						f.Close();
					}
					return;
				}
			}
		};
		timer.Start();
	}

	/// <summary>Presses the button of a dialog that bears this text.</summary>
	public static void Press(Form dialog, string text)
	{
		// Only direct children are searched, so a button inside a panel is not found.
		foreach (Control c in dialog.Controls)
			if (c is Button && c.Text == text)
				((Button)c).PerformClick();
	}
}
