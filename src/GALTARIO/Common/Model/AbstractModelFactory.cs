/*
 * Base for factories whose subclasses supply the loaded ModelCollection.
 */
namespace GALTARIO.Common.Model
{
    public abstract class AbstractModelFactory
    {
        public abstract ModelCollection LoadModelCollection();
    }
}
