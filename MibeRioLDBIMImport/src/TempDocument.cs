/*
 * Treats a Revit document and its file as temporary: disposing closes the document without saving
 * and then deletes the file at the stored path. It can adopt a document that is already open or
 * open one from a path.
 */
using MibeRio.LDBIM.Import.Common.XML;
using System.IO;
using System;
using Autodesk.Revit.ApplicationServices;

namespace MibeRio.LDBIM.Import
{
    public class TempDocument : IDisposable
    {
        private Autodesk.Revit.DB.Document? m_document;
        public Autodesk.Revit.DB.Document? Document { get => m_document; private set => m_document = value; }

        private string? m_filePath;
        public string? FilePath { get => m_filePath; private set => m_filePath = value; }

        public TempDocument(Autodesk.Revit.DB.Document document)
        {
            // The adopted document's own PathName becomes the file deleted on disposal; an empty
            // path skips the deletion.
            m_filePath = document.PathName;
            m_document = document;
        }
        public TempDocument(Autodesk.Revit.ApplicationServices.Application app, string filePath)
        {
            m_filePath = filePath;
            try
            {
                m_document = app.OpenDocumentFile(filePath);
            }
            catch
            {
                // If opening fails, disposal still deletes the file at filePath before the
                // exception is rethrown.
                Dispose();
                throw;
            }
        }

        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Close and delete are guarded separately and their exceptions are swallowed,
                    // so a failed close still goes on to attempt the deletion.
                    try
                    {
                        // ドキュメント閉じる
                        if (m_document != null)
                            m_document.Close(false);
                        m_document = null;
                    }
                    catch (Exception)
                    {
                    }
                    
                    try
                    {
                        // 一時ファイル削除
                        if (!string.IsNullOrEmpty(m_filePath))
                        {
                            File.Delete(m_filePath);
                        }
                        m_filePath = null;
                    }
                    catch (Exception)
                    {
                    }
                }
                // Set whether or not cleanup succeeded, which makes later Dispose calls no-ops.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
