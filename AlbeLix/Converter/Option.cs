/*
 * Declares modes as an enum without explicit values, so each member equals its declared position,
 * from zero for ToBoolHidden to 21 for ToNullVisibleElseCollapsed.
 */
using System;
using System.Windows;

namespace AlbeLix.Converter
{
    public enum Option
    {
        ToBoolHidden,
        ToBoolCollapsed,
        ToInverseBoolHidden,
        ToInverseBoolCollapsed,

        ToCounterToNullHidden,
        ToCounterToNullCollapsed,
        ToCounterToNullVisible,

        ToNullHidden,
        ToNullCollapsed,
        ToNullVisible,

        ToNullOrEmptyHidden,
        ToNullOrEmptyCollapsed,

        ToNullOrWhitespaceHidden,
        ToNullOrWhitespaceCollapsed,

        ToInverseNullOrWhitespaceHidden,
        ToInverseNullOrWhitespaceCollapsed,

        ToInverseVisibilityHidden,
        ToInverseVisibilityCollapsed,

        /// <summary>
        /// Inserting or reordering members changes the numbers of every later member.
        /// </summary>
        ToCounterToOne,
        ToCounterToOneOrHigher,
        ToCounterToTwoOrHigher,
        ToNullVisibleElseCollapsed
    }
}
