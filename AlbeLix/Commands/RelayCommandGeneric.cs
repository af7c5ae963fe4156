using System;

namespace AlbeLix.Commands
{
    /// <summary>
    /// RelayCommand with a typed parameter; a parameter given as text in XAML is parsed as the enum
    /// <typeparamref name="T"/>.
    /// </summary>
    public class RelayCommandGeneric<T> : RelayCommand
    {
        public RelayCommandGeneric(Action<T> execute, Predicate<T> canExecute = null)
            : base(p => execute(Convert(p)), canExecute == null ? null : p => canExecute(Convert(p)))
        {
        }

        private static T Convert(object parameter)
        {
            return parameter is T value ? value : (T)Enum.Parse(typeof(T), parameter.ToString());
        }
    }
}
