/*
 * Declares creation of a TransactionScope, read-committed unless another level is given.
 */
using System.Transactions;

namespace PribeVik.Application.Common.Interfaces
{
    public interface ITransactionService
    {
        TransactionScope CreateAsyncTransactionScope(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted);
    }
}
