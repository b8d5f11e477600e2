// SHELL: to be filled
namespace TallyConsoleApplication
{
    public class WizardNavigation
    {
        public class WizardNavOperation
        {
        }

        public class WizardNavigationEntry
        {
        }

        public class WizardVariable
        {
        }

        public class WizardBranchEntry
        {
        }
    }
}
