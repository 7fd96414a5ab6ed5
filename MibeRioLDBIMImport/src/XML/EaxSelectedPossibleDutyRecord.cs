namespace MibeRio.LDBIM.Import.XML
{
    /// <summary>
    /// Выбранная запись параметров лифта
    /// </summary>
    public class EaxSelectedPossibleDutyRecord : BaseNode
    {
        /// <summary>
        /// Ctor - Default
        /// </summary>
        public EaxSelectedPossibleDutyRecord()
        {
        }

        /// <summary>
        /// Модель лифта
        /// </summary>
        public string MF_DESC1 { get; set; }

        /// <summary>
        /// Код типа кабины
        /// </summary>
        public string PackageModelDesc { get; set; }

        /// <summary>
        /// ИмяЛифта
        /// </summary>
        public string ElevatorName { get; set; }

        /// <summary>
        /// Код типа оборудования
        /// </summary>
        public string ElevatorCode { get; set; }
    }
}
