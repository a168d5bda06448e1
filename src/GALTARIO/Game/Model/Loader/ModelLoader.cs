/*
 * Contract for loaders: build models, then pass them to the supplied LoadCallback.
 */
using UnityEngine;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model.Loader
{
    public abstract class ModelLoader
    {
        public abstract void LoadModels(LoadCallback onModelsLoaded);
    }
}
