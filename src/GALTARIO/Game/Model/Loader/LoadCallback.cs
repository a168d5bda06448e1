/*
 * Callback signature that receives a list of loaded IModel objects.
 */
using System.Collections.Generic;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model.Loader
{
    public delegate void LoadCallback(List<IModel> models);
}
