// Stand-in for the PlayMaker variable types (HutongGames.PlayMaker): FsmFloat, FsmBool, ... and FsmVariables, the per-FSM and global variable sets.
// A variable is shared by reference: actions that hold the same instance see each other's writes. FsmVariables.GetFsmX(name) finds the
// variable in the set (then in the globals) or creates and registers it, so builders and actions get the same instance.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
        public string Name { get; set; }
        public bool UseVariable { get; set; }

        /// <summary>Marked as a variable slot but bound to no variable ("None").</summary>
        public bool IsNone
        {
            get { return UseVariable && string.IsNullOrEmpty(Name); }
        }

        public abstract object RawValue { get; set; }
        public abstract Type RealType { get; }

        internal virtual NamedVariable Copy()
        {
            return (NamedVariable)MemberwiseClone();
        }

        public override string ToString()
        {
            var value = RawValue;
            return value == null ? "None" : value.ToString();
        }
    }

    /// <summary>Shared body of the variables that simply hold a value of type T.</summary>
    public abstract class NamedVariable<T> : NamedVariable
    {
        public T Value { get; set; }

        public override object RawValue
        {
            get { return Value; }
            set { Value = value == null ? default(T) : (T)value; }
        }

        public override Type RealType
        {
            get { return typeof(T); }
        }
    }

    public class FsmFloat : NamedVariable<float>
    {
        public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
    }

    public class FsmInt : NamedVariable<int>
    {
        public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
    }

    public class FsmBool : NamedVariable<bool>
    {
        public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
    }

    public class FsmString : NamedVariable<string>
    {
        public FsmString()
        {
            Value = "";
        }

        public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
    }

    public class FsmVector2 : NamedVariable<Vector2>
    {
        public static implicit operator FsmVector2(Vector2 value) { return new FsmVector2 { Value = value }; }
    }

    public class FsmVector3 : NamedVariable<Vector3>
    {
        public static implicit operator FsmVector3(Vector3 value) { return new FsmVector3 { Value = value }; }
    }

    public class FsmColor : NamedVariable<Color>
    {
        public static implicit operator FsmColor(Color value) { return new FsmColor { Value = value }; }
    }

    public class FsmGameObject : NamedVariable<GameObject>
    {
        public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject { Value = value }; }
    }

    public class FsmObject : NamedVariable<Object>
    {
        public Type ObjectType { get; set; }

        public override Type RealType
        {
            get { return ObjectType ?? typeof(Object); }
        }

        public static implicit operator FsmObject(Object value) { return new FsmObject { Value = value }; }
    }

    public class FsmEnum : NamedVariable
    {
        private Enum value;

        public Type EnumType { get; set; }

        /// <summary>An unset value reads as the enum's zero value, so casts to the enum type work.</summary>
        public Enum Value
        {
            get { return value ?? (EnumType != null ? (Enum)Enum.ToObject(EnumType, 0) : null); }
            set
            {
                this.value = value;
                if (value != null)
                    EnumType = value.GetType();
            }
        }

        public override object RawValue
        {
            get { return Value; }
            set { Value = (Enum)value; }
        }

        public override Type RealType
        {
            get { return EnumType ?? typeof(Enum); }
        }

        public static implicit operator FsmEnum(Enum value) { return new FsmEnum { Value = value }; }
    }

    public class FsmArray : NamedVariable
    {
        public object[] Values { get; set; } = new object[0];

        public int Length
        {
            get { return Values == null ? 0 : Values.Length; }
        }

        public string[] stringValues
        {
            get { return Values == null ? new string[0] : Values.Select(v => v as string).ToArray(); }
        }

        public override object RawValue
        {
            get { return Values; }
            set { Values = (object[])value; }
        }

        public override Type RealType
        {
            get { return typeof(object[]); }
        }

        internal override NamedVariable Copy()
        {
            var copy = (FsmArray)base.Copy();
            copy.Values = Values == null ? null : (object[])Values.Clone();
            return copy;
        }
    }

    /// <summary>A variable of any type: either bound to a NamedVariable (NamedVar) or holding its own value.</summary>
    public class FsmVar
    {
        private object value;

        public NamedVariable NamedVar { get; set; }
        public Object objectReference;

        public bool IsNone
        {
            get { return NamedVar == null || NamedVar.IsNone; }
        }

        public Type RealType
        {
            get { return NamedVar != null ? NamedVar.RealType : value != null ? value.GetType() : typeof(object); }
        }

        public void UpdateValue()
        {
            if (NamedVar != null)
                value = NamedVar.RawValue;
            objectReference = value as Object;
        }

        public object GetValue()
        {
            UpdateValue();
            return value;
        }

        public void SetValue(object newValue)
        {
            value = newValue;
            objectReference = newValue as Object;
            if (NamedVar != null)
                NamedVar.RawValue = newValue;
        }
    }

    public class FsmAnimationCurve
    {
        public AnimationCurve curve = new AnimationCurve();
    }

    public enum OwnerDefaultOption
    {
        UseOwner,
        SpecifyGameObject
    }

    /// <summary>A GameObject slot that defaults to the FSM's owner; resolve with Fsm.GetOwnerDefaultTarget.</summary>
    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption { get; set; }
        public FsmGameObject GameObject { get; set; } = new FsmGameObject();
    }

    public class FsmVariables
    {
        private readonly List<NamedVariable> variables = new List<NamedVariable>();

        public static FsmVariables GlobalVariables { get; } = new FsmVariables();

        public FsmGameObject[] GameObjectVariables
        {
            get { return variables.OfType<FsmGameObject>().ToArray(); }
        }

        public NamedVariable FindVariable(string name)
        {
            return variables.FirstOrDefault(v => v.Name == name)
                ?? (this != GlobalVariables ? GlobalVariables.FindVariable(name) : null);
        }

        /// <summary>The variable of type T with this name, here or in the globals; created here if there is none.</summary>
        public T GetVariable<T>(string name) where T : NamedVariable, new()
        {
            var found = variables.OfType<T>().FirstOrDefault(v => v.Name == name)
                ?? (this != GlobalVariables ? GlobalVariables.variables.OfType<T>().FirstOrDefault(v => v.Name == name) : null);
            if (found != null)
                return found;
            var created = new T { Name = name, UseVariable = true };
            variables.Add(created);
            return created;
        }

        public FsmFloat GetFsmFloat(string name) { return GetVariable<FsmFloat>(name); }
        public FsmInt GetFsmInt(string name) { return GetVariable<FsmInt>(name); }
        public FsmBool GetFsmBool(string name) { return GetVariable<FsmBool>(name); }
        public FsmString GetFsmString(string name) { return GetVariable<FsmString>(name); }
        public FsmVector2 GetFsmVector2(string name) { return GetVariable<FsmVector2>(name); }
        public FsmVector3 GetFsmVector3(string name) { return GetVariable<FsmVector3>(name); }
        public FsmGameObject GetFsmGameObject(string name) { return GetVariable<FsmGameObject>(name); }
        public FsmObject GetFsmObject(string name) { return GetVariable<FsmObject>(name); }

        internal bool Contains(NamedVariable variable)
        {
            return variables.Contains(variable);
        }

        /// <summary>Copies every variable into a new set, recording old-to-new in map so copied actions can be re-pointed.</summary>
        internal FsmVariables Copy(Dictionary<NamedVariable, NamedVariable> map)
        {
            var copy = new FsmVariables();
            foreach (var v in variables)
            {
                var c = v.Copy();
                map[v] = c;
                copy.variables.Add(c);
            }
            return copy;
        }
    }
}
