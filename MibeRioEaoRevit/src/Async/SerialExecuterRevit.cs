using MibeRio.EaoRevit.Common.Async;



namespace MibeRio.EaoRevit.Async
{
    /// <summary>
    /// 連続実行クラス
    /// </summary>
    class SerialExecuterRevit : SerialExecuter
    {
        /// <summary>
        /// 唯一のインスタンスです
        /// </summary>
        private static SerialExecuterRevit _theExecuter = new SerialExecuterRevit();

        /// <summary>
        /// 唯一のインスタンスです
        /// </summary>
        public static SerialExecuterRevit TheExecuter { get => _theExecuter; }
    }
}
