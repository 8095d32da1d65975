/*
 * Immutable description of one extension wizard page: a content key, optional image and
 * action-label keys, and slots for a synchronous and an awaitable action, each null unless passed.
 * NextOnAction defaults to true and ImageIsWide to false. InstallChromiumExtensionCommand builds
 * lists of these pages and hands them to the dialog service.
 */
using System;
using System.Threading.Tasks;

namespace AntiBrowserSpy.Model
{
    public class ExtensionWizardPage
    {
        public string ContentKey { get; }

        public string ImageKey { get; }
        public string ActionLabelKey { get; }
        public Action<object> SimpleAction { get; }
        public Func<Task<ExtensionWizardActionResult>> AwaitableAction { get; }
        public bool NextOnAction { get; }
        public bool ImageIsWide { get; }

        public ExtensionWizardPage(
            string contentKey,
            string imageKey = null,
            string actionLabelKey = null,
            Action<object> simpleAction = null,
            Func<Task<ExtensionWizardActionResult>> awaitableAction = null,
            bool nextOnAction = true,
            bool imageIsWide = false)
        {
            ContentKey = contentKey;
            ImageKey = imageKey;
            ActionLabelKey = actionLabelKey;
            SimpleAction = simpleAction;
            AwaitableAction = awaitableAction;
            NextOnAction = nextOnAction;
            ImageIsWide = imageIsWide;
        }
    }
}
