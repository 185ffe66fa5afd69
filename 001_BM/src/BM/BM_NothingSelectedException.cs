/*
 * Parameterless exception derived from BM_Exception that sets no message or data of its own.
 */
namespace BM
{
    class BM_NothingSelectedException : BM_Exception
    {
        public BM_NothingSelectedException() : base()
        {

        }
    }
}
