/*
 * Wraps one field of an object through reflection so it can be read, set and watched. Set writes
 * the field and runs the registered callbacks only when the new value differs by Equals, while
 * ForceNotify runs them unconditionally. Name defaults to the field name, and together with the
 * current value it decides whether two wrappers are equal.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace GALTARIO.Common.Model
{
    public class ObservableProperty
    {
        public string Name { get; private set; }

        protected OnChangeCallback _callbacks;
        protected object _refModel;
        protected FieldInfo _field;

        public ObservableProperty(object reference, FieldInfo field) : this(reference, field, field.Name) { }

        public ObservableProperty(object reference, FieldInfo field, string name)
        {
            Name = name;
            _refModel = reference;
            _field = field;
        }

        public virtual object Value
        {
            get { return _field.GetValue(_refModel); }
        }

        public virtual Type PropertyType
        {
            get { return _field.FieldType; }
        }

        public virtual void Set(object newValue)
        {
            // The comparison uses the new value's own Equals, so boxed value types compare by
            // value: setting 5 on a field that already holds 5 writes nothing and notifies no one.
            if (!object.Equals(newValue, Value))
            {
                _field.SetValue(_refModel, newValue);
                if (_callbacks != null)
                    _callbacks(this);
            }
        }

        public T GetValue<T>()
        {
            return (T)Value;
        }
        
        /// <summary>
        /// Callbacks are combined into one multicast delegate, so registering the same callback
        /// twice makes it run twice on each change.
        /// </summary>
        public void OnChange(OnChangeCallback callback) { _callbacks += callback; }
        public void Off(OnChangeCallback callback) { _callbacks -= callback; }

        public void ForceNotify()
        {
            if(_callbacks != null)
                _callbacks(this);
        }

        public override bool Equals(object obj)
        {
            if(obj is ObservableProperty)
            {
                ObservableProperty prop = (ObservableProperty)obj;
                if (Name != prop.Name)
                    return false;
                if (!object.Equals(Value, prop.Value))
                    return false;
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
