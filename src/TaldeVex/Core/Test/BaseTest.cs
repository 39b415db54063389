/*
 * Base for tests, each supplying Execute to return its TestResult.
 */
namespace TaldeVex.Core.Test
{
    public abstract class BaseTest
    {
        public abstract TestResult Execute();
    }
}
