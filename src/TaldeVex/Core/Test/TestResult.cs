/*
 * Pass/fail outcome with a message, returned by each test's Execute, whose success flag and
 * message are set once in the constructor. PASSED is a shared instance with success true and
 * message "OK".
 */
using System;

namespace TaldeVex.Core.Test
{
    public class TestResult
    {
        private readonly bool success;
        private readonly String message;

        public TestResult(bool success, String message)
        {
            this.success = success;
            this.message = message;
        }

        public static TestResult PASSED = new TestResult(true, "OK");

        public bool Success
        {
            get { return success; }
        }

        public String Message
        {
            get { return message; }
        }
    }
}
