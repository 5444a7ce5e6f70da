/*
 * Contract for one wizard page. The page supplies a header title, exports and applies its settings
 * as string key/value pairs, and reports which navigation buttons are allowed.
 */
using System.Collections.Generic;

namespace Common.Dialogs
{
    public interface IWizardItem
    {
        string HeaderTitle { get; }

        Dictionary<string, string> GetValues();

        void ApplyValues(Dictionary<string, string> values);

        bool NextEnabled { get; } // disables the Next button if false
        bool PrevEnabled { get; } // disables the Prev button if false
        bool FinishEnabled { get; } // disables the Finish button if false
    }
}
