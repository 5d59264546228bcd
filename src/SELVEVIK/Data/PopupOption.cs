/*
 * Popup option with an optional parameterless click callback that only its constructor sets.
 */
using System;

namespace SELVEVIK.Data
{
    public class PopupOption : PopupOptionBase
    {
        public PopupOption(string option, Action onClick = null)
        {
            Option = option;
            OnClick = onClick;
        }

        public Action OnClick { get; private set; }
    }
}
