/*
 * Base of popup options: the option text, set only by subclasses.
 */
namespace SELVEVIK.Data
{
    public abstract class PopupOptionBase
    {
        public string Option { get; protected set; }
    }
}
