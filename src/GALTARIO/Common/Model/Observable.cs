/*
 * Interface for reading and writing properties by string name, with change callbacks that can be
 * registered or removed for one property or for all of them.
 */
using System;

namespace GALTARIO.Common.Model
{
    public delegate void OnChangeCallback(ObservableProperty property);

    public interface Observable
    {
        object Get(String name);

        T Get<T>(String name);

        void Set(String name, object value);

        void OnChangeAll(OnChangeCallback callback);

        void OnChange(String propertyName, OnChangeCallback callback);

        void OffAll(OnChangeCallback callback);

        void Off(String propertyName, OnChangeCallback callback);
    }
}
