/*
 * Delegate signatures that read an int, string or float by ResKey.
 */
using GALTARIO.Common.Model;

namespace GALTARIO.Common.Service {
    public delegate int LoadInt(ResKey key);

		public delegate string LoadString(ResKey key);

		public delegate float LoadFloat(ResKey key);
}
