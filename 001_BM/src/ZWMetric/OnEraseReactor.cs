using ZwSoft.ZwCAD.ApplicationServices.Core;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWMetric
{
    internal class OnEraseReactor
    {
        /// <summary>
        /// Деинициализация
        /// </summary>
        internal static void Terminate()
        {
            Application.DocumentManager.DocumentCreated -= OnOpenDocument;
            foreach (ZwSoft.ZwCAD.ApplicationServices.Document doc in Application.DocumentManager)
                doc.Database.ObjectErased -= OnObjectErased;
        }

        /// <summary>
        /// Инициализация - начало работы.
        /// </summary>
        internal static void InitThisDrawing()
        {
            Application.DocumentManager.MdiActiveDocument.Database.ObjectErased +=
                OnObjectErased;
        }

        /// <summary>
        /// Подписаться на создание и открытие чертежей
        /// </summary>
        internal static void InitDrawingNewOrOpen()
        {
            // Each created or opened drawing subscribes its own erase handler.
            Application.DocumentManager.DocumentCreated +=
                OnOpenDocument;

        }

        /// <summary>
        /// Уменьшить нумерацию блоков ниже удаленного
        /// </summary>
        private static void OnObjectErased(object sender, ObjectErasedEventArgs e)
        {
            try
            {
                var dbo = e.DBObject;
                // An unerase (e.g. by UNDO) renumbers nothing.
                if (e.Erased && dbo is BlockReference)
                {
                    var name = ((BlockReference)dbo).Name;
                    var setts = new CurentSettings().Get();
                    // Only references to the three configured legend blocks are handled; names
                    // match the template file names without extension.
                    if (!name.Equals(setts.ArealDescription) && !name.Equals(setts.LinearDescription) && !name.Equals(setts.CountDescription))
                        return;
                    //получить номер удаленного блока
                    var erasedDescription = new Description(dbo.ObjectId);
                    // The erased block is read for its number; 0 means unnumbered and nothing is
                    // shifted.
                    var nr = erasedDescription.AutoNr;
                    if (nr == 0)
                        return;

                    //перебрать все блоки описания и поменять их порядковый номер
                    foreach (var el in new ZWMetric_AllDescriptions().Get())
                    {
                        var description = new Description((ObjectId)el);
                        description.DecrementAutoNrAfter(nr);
                    }

                    // The Lisp side is told about the renumbering after the blocks change.
                    ZWLibrary.Lisp.Run("(AutoNrDecrese)");
                }
            }
            catch (System.Exception Ex)
            {
                ZWLibrary.ZWPrinter.Print(Ex);
            }
        }

        /// <summary>
        /// Инициализировать нумерацию условных обозначений из этого же чертежа
        /// </summary>
        private static void OnOpenDocument(object sender, ZwSoft.ZwCAD.ApplicationServices.DocumentCollectionEventArgs e)
        {
            // The new document need not be the active one yet.
            e.Document.Database.ObjectErased += OnObjectErased;
        }
    }
}
