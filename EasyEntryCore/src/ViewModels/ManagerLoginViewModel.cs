/*
 * Holds a PIN entry. The Unlock command is enabled only while the PIN is not blank.
 */
using MvvmCross.Core.ViewModels;

namespace EasyEntry.Core.ViewModels
{
    public class ManagerLoginViewModel :BaseViewModel
    {
        private string pin;

        public string Pin
        {
            get
            {
                return pin;
            }
            set
            {
                if (pin != value)
                {
                    pin = value;
                    RaisePropertyChanged(() => Pin);
                    // Re-evaluates the command's enabled state and clears any earlier error
                    // whenever the PIN changes, so typing a first digit enables Unlock.
                    UnlockCommand.RaiseCanExecuteChanged();
                    ValidationError = null;
                }
            }
        }

        public string validationError;

        public string ValidationError
        {
            get
            {
                return validationError;
            }
            // Unlike Pin, this setter has no equality check and notifies even when the value is
            // unchanged.
            private set
            {
                validationError = value;
                RaisePropertyChanged(() => ValidationError);
            }
        }

        public MvxCommand UnlockCommand { get; private set; }

        public ManagerLoginViewModel()
        {
            UnlockCommand = new MvxCommand(Unlock, () => 
                !string.IsNullOrWhiteSpace(Pin));
        }

        private void Unlock()
        {

        }
    }
}
