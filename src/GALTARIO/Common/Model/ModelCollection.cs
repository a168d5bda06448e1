/*
 * Stores models in a dictionary keyed by their int id and hands out array snapshots of the keys,
 * the models and their string ids. Models are added either through AddModel, which keeps the first
 * model stored under a key, or through AddOrReplaceModel, which keeps the last.
 */
using System;
using System.Collections.Generic;
using GALTARIO.Game.Model;

namespace GALTARIO.Common.Model
{
    [Serializable]
    public class ModelCollection
    {
        public ModelCollection()
        {
            Models = new Dictionary<int, IModel>();
        }

        /// <summary>
        /// Dictionary of models to be serialized in a file of type modelType
        /// </summary>
        public Dictionary<int, IModel> Models { get; private set; }

        /// <summary>
        /// Returns a new array on each call, so callers can change it without touching the
        /// dictionary.
        /// </summary>
        public int[] GetModelsId()
        {
            int[] idArray = new int[Models.Count];

            Models.Keys.CopyTo(idArray, 0);

            return idArray;
        }

        /// <summary>
        /// Each model's Id is converted to its string form; the order follows the dictionary's
        /// enumeration.
        /// </summary>
        public string[] GetModelsStringId()
        {
            string[] stringIdArray = new string[Models.Count];

            int index = 0;
            foreach (var model in Models)
            {
                stringIdArray[index++] = model.Value.Id;                
            }            

            return stringIdArray;
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        public IModel GetModel(int ModelId)
        {
            if (Models.ContainsKey(ModelId))
            {
                return Models[ModelId];
            }

            return null;
        }

        public IModel[] GetModels()
        {
            IModel[] array = new IModel[Models.Count];

            Models.Values.CopyTo(array, 0);

            return array;
        }

        public void AddModel(IModel model)
        {
            // model.Id is converted to the int key.
            AddModel(model.Id, model);
        }

        public void AddOrReplaceModel(IModel model)
        {
            var key = model.Id;
            if (Models.ContainsKey(key))
            {
                Models[key] = model;
            }
            else
            {
                Models.Add(key, model);
            }
        }

        /// <summary>
        /// A duplicate id is ignored silently, so the model already stored stays.
        /// </summary>
        public void AddModel(int id, IModel model)
        {
            if (!Models.ContainsKey(id))
            {
                Models.Add(id, model);
            }
        }
    }
}
