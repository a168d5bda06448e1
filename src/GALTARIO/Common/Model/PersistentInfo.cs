/*
 * Base serializable data record whose Id stays -1 until a model assigns one. CopyInfo overwrites
 * every public instance field of this record, Id included, from another record, so a loaded record
 * can refresh a live one in place.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace GALTARIO.Common.Model
{
    [Serializable()]
    public class PersistentInfo
    {
        public int Id = -1;
        public PersistentInfo() { }

        /// <summary>
        /// Copies fields of a similar object to this object
        /// </summary>
        /// <param name="newInfo">object to copy information from</param>
        public virtual void CopyInfo(PersistentInfo newInfo)
        {
            Type thisType = GetType();
            // The runtime types must match exactly, so a subclass is also rejected; a mismatch
            // only logs an error and leaves this record unchanged.
            if (newInfo.GetType() != thisType)
            {
                Debug.LogError("CopyInfo error. Expecting " + GetType().ToString() + ", got " + newInfo.GetType().ToString());
                return;
            }
            FieldInfo[] fields = GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
            for(int i=0; i<fields.Length; i++)
            {
                var newVal = fields[i].GetValue(newInfo);
                string fieldName = fields[i].Name;
                thisType.GetField(fieldName).SetValue(this, newVal);
            }
        }
    }
}
