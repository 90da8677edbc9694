// Sets what the inspector would set: serialized private fields of the game's components.
using System.Reflection;

static class InspectorFields
{
    public static T With<T>(this T target, string field, object value)
    {
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return target; }
        }
        throw new System.MissingFieldException(target.GetType().Name, field);
    }
}

static class EventLog
{
    // A UnityEvent as the inspector gives it, that writes the entry to the log each time it is raised.
    public static UnityEngine.Events.UnityEvent Logging(this System.Collections.Generic.List<string> log, string entry)
    {
        var e = new UnityEngine.Events.UnityEvent();
        e.AddListener(() => log.Add(entry));
        return e;
    }
}
