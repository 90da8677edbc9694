// Stand-in for PlayMaker's action attributes and their enums (editor markers; the runner reads UIHint and ObjectType).
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// Has only seven categories, while PlayMaker's ActionCategory has many more, such as
    /// GameObject.
    /// </summary>
    public enum ActionCategory { Animator, Audio, Camera, Logic, Math, Transform, Vector3 }

    /// <summary>
    /// Has only two hints here, while PlayMaker's UIHint has many more, such as Layer and Tag.
    /// </summary>
    public enum UIHint { None, Variable }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public string Category { get; }
        public ActionCategoryAttribute(string category) { Category = category; }
        public ActionCategoryAttribute(ActionCategory category) { Category = category.ToString(); }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public string Text { get; }
        public TooltipAttribute(string text) { Text = text; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHint Hint { get; }
        public UIHintAttribute(UIHint hint) { Hint = hint; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ObjectTypeAttribute : Attribute
    {
        public Type ObjectType { get; }
        public ObjectTypeAttribute(Type objectType) { ObjectType = objectType; }
    }

    /// <summary>
    /// Takes one type here, while PlayMaker's attribute also takes two or three.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CheckForComponentAttribute : Attribute
    {
        public Type Type0 { get; }
        public CheckForComponentAttribute(Type type0) { Type0 = type0; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CompoundArrayAttribute : Attribute
    {
        public string Name { get; }
        public string FirstArrayName { get; }
        public string SecondArrayName { get; }
        public CompoundArrayAttribute(string name, string firstArrayName, string secondArrayName)
        {
            Name = name; FirstArrayName = firstArrayName; SecondArrayName = secondArrayName;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ActionTargetAttribute : Attribute
    {
        public Type ObjectType { get; }
        public string FieldName { get; }
        public bool AllowPrefabs { get; }
        public ActionTargetAttribute(Type objectType, string fieldName = "", bool allowPrefabs = false)
        {
            ObjectType = objectType; FieldName = fieldName; AllowPrefabs = allowPrefabs;
        }
    }
}
