/*
 * Wraps one Revit Transaction together with an optional lock object that the wrapper takes over.
 * Start, Commit and RollBack forward to the transaction and throw whenever the resulting status is
 * not the expected one. The transaction is created unstarted, so Start must run first. Disposing
 * rolls back a transaction that has not ended and then releases the lock, so a using block that
 * commits on success lets disposal undo every other outcome.
 */
using Autodesk.Revit.DB;
using MibeRio.LDBIM.Import.Common.XML;
using System;

namespace MibeRio.LDBIM.Import
{
    /// <summary>
    /// Transactionを生成して、解放時にRollBackする。<br/>
    /// Commitはできない
    /// </summary>
    public class RevitTransactionWrapper : IDisposable
    {
        /// <summary>
        /// 生成したTransaction
        /// </summary>
        private readonly Transaction m_transaction;

        /// <summary>
        /// 生成した排他制御オブジェクト
        /// </summary>
        private IDisposable? m_lock;

        /// <summary>
        /// Base type for the start, commit and rollback failures thrown by this wrapper, so callers
        /// can catch all three with one clause.
        /// </summary>
        public class TransactionException : Exception
        {
            public TransactionException(string message, TransactionStatus status) : base(message)
            {
            }
        }

        public class TransactionStartException : TransactionException
        {
            public TransactionStartException(string message, TransactionStatus status) : base(message, status) { }
        }

        public class TransactionCommitException : TransactionException
        {
            public TransactionCommitException(string message, TransactionStatus status) : base(message, status) { }
        }

        
        /// <summary>
        /// コンストラクタ<br/>
        /// description of RevitTransactionWrapper
        /// </summary>
        /// <param name="exclusiveLock">解放時に破棄する排他制御オブジェクト</param>
        /// <param name="document">Document</param>
        /// <param name="name">Transaction名称</param>
        public RevitTransactionWrapper(IDisposable? exclusiveLock, Document document, string name)
        {
            m_transaction = new Transaction(document, name);
            m_lock = exclusiveLock;
        }

        public void SetFailureHandlingOptions(FailureHandlingOptions opts)
        {
            m_transaction.SetFailureHandlingOptions(opts);
        }

        public FailureHandlingOptions GetFailureHandlingOptions()
        {
            return m_transaction.GetFailureHandlingOptions();
        }


        /// <summary>
        /// Transaction開始
        /// </summary>
        public void Start()
        {
            var status = m_transaction.Start();
            // Any status other than Started throws, with the transaction name and the status
            // formatted into the message.
            if (status != TransactionStatus.Started)
                throw new TransactionStartException(TR.Format("Transaction {0} failed to start, state {1}", m_transaction.GetName(), status), status);
        }

        /// <summary>
        /// Transaction確定
        /// </summary>
        public void Commit()
        {
            var status = m_transaction.Commit();
            if (status != TransactionStatus.Committed)
                throw new TransactionCommitException(TR.Format("Transaction {0} failed to commit, state {1}", m_transaction.GetName(), status), status);
        }

        /// <summary>
        /// Transrtaion取消
        /// </summary>
        public void RollBack()
        {
            // A failed rollback is also reported with the commit exception type.
            var status = m_transaction.RollBack();
            if (status != TransactionStatus.RolledBack)
                throw new TransactionCommitException(TR.Format("Transaction {0} failed to rollback, state {1}", m_transaction.GetName(), status), status);
        }

        /// <summary>
        /// 状態取得
        /// </summary>
        public TransactionStatus Status { get { return m_transaction.GetStatus(); } }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // HasEnded is true after a commit or a rollback, so such a transaction is left
                    // alone.
                    if (m_transaction != null && !m_transaction.HasEnded())
                    {
                        RollBack();
                    }
                }
                finally
                {
                    // The finally block releases the lock even when the rollback throws.
                    if (m_lock != null)
                    {
                        var localLock = m_lock;
                        // The field is cleared before the lock is disposed, so a second Dispose
                        // call finds no lock and cannot release it twice.
                        m_lock = null;
                        localLock.Dispose();
                    }
                }
            }
            else
            {
            }
        }

        /// <summary>
        /// The finalizer path does nothing; the transaction and the lock are handled only on an
        /// explicit Dispose.
        /// </summary>
        ~RevitTransactionWrapper()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
