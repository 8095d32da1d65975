/*
 * Outcome of a wizard action: a success flag and an optional message key that is null when
 * omitted.
 */
namespace AntiBrowserSpy.Model
{
    public class ExtensionWizardActionResult
    {
        public bool Succeeded { get; }

        public string MessageKey { get; }

        public ExtensionWizardActionResult(bool succeeded, string messageKey = null)
        {
            Succeeded = succeeded;
            MessageKey = messageKey;
        }
    }
}
