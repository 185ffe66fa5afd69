/*
 * Looks up a named dictionary in the active drawing's named objects dictionary and keeps its id.
 * The constructor does all the work inside one read transaction, and ID only returns what it
 * found.
 */
using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// Запись данных в словарь
    /// </summary>
    public class UI_Dictionary
    {
        /// <summary>
        /// Stays the default ObjectId, which equals ObjectId.Null, when the name is absent or the
        /// lookup throws.
        /// </summary>
        ObjectId _id;
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="name">Имя словаря</param>
        public UI_Dictionary(string name)
        {


            Document doc = Application.DocumentManager.MdiActiveDocument;
            Transaction tr = doc.TransactionManager.StartTransaction();
            using (tr)
            {
                try
                {
                    DBDictionary namedobjectsdictionary = tr.GetObject(doc.Database.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
                    if (!namedobjectsdictionary.Contains(name))
                        return;

                    _id = namedobjectsdictionary.GetAt(name);
                }
                catch (System.Exception Ex)
                {
                    // Errors are only printed, so the constructor still returns normally.
                    ZWPrinter.Print(Ex);

                }
                finally
                {
                    tr.Dispose();
                }
               
            }
        }

        /// <summary>
        /// Идентификатор открытого словаря 
        /// </summary>
        public ObjectId ID
        {
            get
            {
                return _id;
            }
        }
    }
}
