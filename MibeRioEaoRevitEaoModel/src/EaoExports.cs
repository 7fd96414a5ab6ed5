/*
 * Exports an elevator group as a file stream in two requests: a prepare call turns the export
 * options into a one-time download token, then Download exchanges that token for the file. Both
 * requests run through the shared EaoCredentials.Execute, so each may refresh the JWT and retry
 * once on its own. The LOD is mapped to a sheet type before preparing.
 */
using MibeRio.EaoRevit.Common.ModelInterfaces;
using MibeRio.LDBIM.Import.Common.Async;
using MivoLia;
using MivoLia.Models;
using System.IO;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.EaoModel
{
    class EaoExports : IEaoExports
    {
        private readonly EaoCredentials _credentials;

        public EaoExports(EaoCredentials credentials)
        {
            _credentials = credentials;
        }

        #region IEaoExports Members

        /// <inheritdoc />
        public async Task<Stream> ExportLdbim( AsyncContext context, string elevatorGroupId, int lod, string classFilters, int revitVersion)
        {
            // sheetType: LOD up to 100 -> 2, up to 200 -> 4, above -> 8
            var sheetType = lod <= 100 ? 2 : lod <= 200 ? 4 : 8;
            var data = new ExportOptionsWithSheetTypeModel
            {
                ElevatorGroupId = elevatorGroupId,
                SheetType = sheetType,
                ClassFilters = classFilters,
                RevitVersion = revitVersion
            };
            var response = _credentials.Execute<EAElevatorGroupClient, ValueResponse<DtoDownloadToken>>(
                context, client => client.PrepareFileDownloadLDBIMAsync(data, context.CancellationToken));
            // ThrowOnBadResponse unwraps the ValueResponse into the DtoDownloadToken whose
            // OneTimeToken is passed to Download.
            DtoDownloadToken preparedDownload = await response.ThrowOnBadResponse( "ExportLdbim");

            var stream = await Download( context, preparedDownload.OneTimeToken);

            return stream;
        }

        /// <inheritdoc />
        public async Task<Stream> ExportRFA( AsyncContext context, string elevatorGroupId, int lod)
        {
            // Same mapping as ExportLdbim: lod 100 gives 2, 150 gives 4, 250 gives 8, and zero or
            // negative values give 2.
            var sheetType = lod <= 100 ? 2 : lod <= 200 ? 4 : 8;
            var response = _credentials.Execute<EAElevatorGroupClient, ValueResponse<DtoDownloadToken>>(
                context, client => client.PrepareFileDownloadAsync(elevatorGroupId, sheetType, DocumentCreateFileType.RFA, null, null, context.CancellationToken));
            DtoDownloadToken preparedDownload = await response.ThrowOnBadResponse("ExportRFA");

            var stream = await Download(context, preparedDownload.OneTimeToken);

            return stream;
        }

        /// <summary>
        /// Downloads a file from EAO.
        /// <param name="context">Download context.</param>
        /// <param name="accessId">A previously issued one-time token, used for the download.</param>
        /// <returns>File contents as a stream.</returns>
        /// </summary>
        private async Task<Stream> Download(AsyncContext context, string accessId)
        {
            // The stream is handed to the caller as it is; this class does not dispose it.
            var response = _credentials.Execute<EAElevatorGroupClient, ValueResponse<Stream>>(
                context, client => client.DownloadFileAsync(accessId, context.CancellationToken));
            Stream preparedDownload = await response.ThrowOnBadResponse( "Download");

            return preparedDownload;
        }
        #endregion
    }
}
