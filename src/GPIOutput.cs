// SHELL: to be filled
namespace TallyConsoleApplication
{
    public class GPIOutput : StatusIndicatorOutputs
    {
    }
}
