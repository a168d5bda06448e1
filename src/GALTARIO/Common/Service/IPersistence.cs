/*
 * Interface that saves an object under a string id and loads it back, with both results reported
 * through callbacks that carry the id.
 */
using System;

namespace GALTARIO.Common.Service
{
    public delegate void SaveCallback(bool success, string id);
    public delegate void LoadCallback(object obj, string id);

    public interface IPersistence
    {
        void PersistObject(object obj, String id, SaveCallback callback);

        void LoadObject(String id, LoadCallback callback);
    }
}
