/*
 * Same save and load shape as IPersistence, reusing its callback delegates.
 */
using System;

namespace GALTARIO.Common.Service
{
    public interface IPersistor
    {
        void PersistObject(object obj, String id, SaveCallback cb);

        void LoadObject(String id, LoadCallback cb);
    }
}
