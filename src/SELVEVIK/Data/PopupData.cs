/*
 * Popup data whose Options list starts null, unlike its base's initializer.
 */
using System;
using System.Collections.Generic;

namespace SELVEVIK.Data
{
    [Serializable]
    public class PopupData : PopupDataBase
    {
        public override List<PopupOptionBase> Options { get; set; }
    }
}
