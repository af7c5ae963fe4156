/*
 * Delegate taking a property name and value, returning string list.
 */
using System.Collections.Generic;

namespace AlbeLix.ViewModels
{
    public delegate List<string> OnValidation(string propertyName, object value);

}
