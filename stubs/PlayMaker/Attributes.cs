// Stand-in for the PlayMaker action attributes and editor enums (HutongGames.PlayMaker): plain markers, nothing reads them.
using System;

namespace HutongGames.PlayMaker
{
    public enum ActionCategory
    {
        StateMachine
    }

    public enum UIHint
    {
        Variable,
        Layer,
        TextArea,
        Prefab,
        FsmBool,
        AnimatorTrigger
    }

    public enum VariableType
    {
        Unknown = -1,
        Float,
        Int,
        Bool,
        GameObject,
        String,
        Vector2,
        Vector3,
        Color,
        /// <summary>
        /// Unlike PlayMaker, this enum has no Rect, Material, Texture or Quaternion members before
        /// Object, so Object, Array and Enum have smaller numbers here than in PlayMaker.
        /// </summary>
        Object,
        Array,
        Enum
    }

    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category) { }
        public ActionCategoryAttribute(ActionCategory category) { }
    }

    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text) { }
    }

    public sealed class TitleAttribute : Attribute
    {
        public TitleAttribute(string text) { }
    }

    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint) { }
    }

    public sealed class RequiredFieldAttribute : Attribute
    {
    }

    public sealed class CheckForComponentAttribute : Attribute
    {
        public CheckForComponentAttribute(params Type[] types) { }
    }

    public sealed class ObjectTypeAttribute : Attribute
    {
        public ObjectTypeAttribute(Type objectType) { }
    }

    public sealed class HasFloatSliderAttribute : Attribute
    {
        public HasFloatSliderAttribute(float minValue, float maxValue) { }
    }

    public sealed class CompoundArrayAttribute : Attribute
    {
        public CompoundArrayAttribute(string name, string firstArrayName, string secondArrayName) { }
    }

    public sealed class ArrayEditorAttribute : Attribute
    {
        public ArrayEditorAttribute(VariableType variableType, string elementName = "", int fixedSize = 0, int minSize = 0, int maxSize = 65536) { }
        public ArrayEditorAttribute(Type objectType, string elementName = "", int fixedSize = 0, int minSize = 0, int maxSize = 65536) { }
    }
}
