using IXInterface.Constants;

namespace AirWare.UI
{
    /// <summary>
    /// The combo switch screen's names for a combo switch's values.
    /// </summary>
    public static class ComboSwitchModel
    {
        public static class DataModel
        {
            /// <summary>
            /// IComboSwitch.Relation as the combo switch screen names it: OR is the first switch
            /// alone, ORNOT either switch, AND both.
            /// </summary>
            public enum eComboRelation
            {
                OR = PMIX_COMBO_RELATION.Match_None,
                ORNOT = PMIX_COMBO_RELATION.Match_Or,
                AND = PMIX_COMBO_RELATION.Match_And,
            }
        }
    }
}
