using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// WinForms under Mono is not made for several threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Reaches private members and answers the modal dialogs that a call opens.
/// </summary>
static class Ui
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    public static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, Any).GetValue(o);

    public static object Call(object o, string method, params object[] args)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(Any | BindingFlags.DeclaredOnly))
            {
                if (m.Name == method && m.GetParameters().Length == args.Length)
                {
                    try { return m.Invoke(o, args); }
                    catch (TargetInvocationException e) { throw e.InnerException; }
                }
            }
        }
        throw new MissingMethodException(method);
    }

    public static void Click(object form, string handler) => Call(form, handler, null, EventArgs.Empty);

    /// <summary>
    /// Runs action; each modal dialog it opens goes in turn to the next answer, which must close
    /// it. Returns the text of each dialog (a message box's message).
    /// </summary>
    public static List<string> Answer(Action action, params Action<Form>[] answers)
    {
        var seen = new List<Form>();
        var texts = new List<string>();
        var timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            foreach (Form f in new ArrayList(Application.OpenForms))
            {
                if (f.Modal && f.Visible && !seen.Contains(f) && seen.Count < answers.Length)
                {
                    seen.Add(f);
                    FieldInfo message = f.GetType().GetField("msgbox_text", Any);
                    texts.Add(message != null ? (string)message.GetValue(f) : f.Text);
                    answers[seen.Count - 1](f);
                }
            }
        };
        timer.Start();
        try { action(); }
        finally { timer.Dispose(); }
        Assert.Equal(answers.Length, seen.Count);
        return texts;
    }

    public static void Ok(Form f) => f.DialogResult = DialogResult.OK;

    /// <summary>
    /// Answers a file dialog, whose name box shows the FileName set on it, with its Save or Open
    /// button.
    /// </summary>
    public static void Accept(Form f) => Find<Button>(f, b => b.Text == "Save" || b.Text == "Open").PerformClick();

    public static T Find<T>(Control parent, Func<T, bool> match) where T : Control
    {
        foreach (Control c in parent.Controls)
        {
            if (c is T && match((T)c)) return (T)c;
            T found = Find(c, match);
            if (found != null) return found;
        }
        return null;
    }

    public static T Find<T>(Control parent, string name) where T : Control => Find<T>(parent, c => c.Name == name);
}
