/*
 * Reads the active drawing's block references and definitions into DTOs. The entry points gather
 * ids through SSGet and may keep only those whose effective name matches a pattern. They hand the
 * ids to the Read overloads, and each overload without a transaction parameter opens, commits and
 * disposes its own. Errors are absorbed at every level: a bad item is skipped or read with
 * defaults, and a failed listing yields an empty or partial list.
 */
using System;
using System.Collections.Generic;
using Library;
using ZWLibrary;
using ZwSoft.ZwCAD.ApplicationServices.Core;
using ZwSoft.ZwCAD.DatabaseServices;

namespace BM.Services
{
    internal class BM_BlocksFinder
    {
        public List<BM.Model.BM_ReferenceDTO> GetReferences()
        {
            try
            {
                var sel = SSGet.AllBlockReferences();
                Read(sel);
                return Read(sel);
            }
            catch (Exception e)
            {

                ZWPrinter.Print(e);
            }
            // Any exception is printed and an empty list returned.
            return new List<BM.Model.BM_ReferenceDTO>();
        }

        public List<BM.Model.BM_ReferenceDTO> GetReferencesLike(string BlockName)
        {
            try
            {
                var sel = SSGet.AllBlockReferences();
                // Only references whose effective name matches the pattern are read.
                return Read(FilterLike(sel, BlockName));
            }
            catch (Exception e)
            {
                ZWPrinter.Print(e);
            }
            return new List<BM.Model.BM_ReferenceDTO>();
        }

        private ObjectIdCollection FilterLike(ObjectIdCollection blocks, string blockName)
        {
            var result = new ObjectIdCollection();
            // This transaction only reads. It is committed before the ids are read again in Read's
            // own transaction.
            var tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            using (tr)
            {
                foreach (ObjectId blockId in blocks)
                {
                    // A direct cast makes a non-BlockReference id throw. GetReferencesLike catches
                    // that and returns an empty list.
                    var block = (BlockReference)tr.GetObject(blockId, OpenMode.ForRead);
                    if (block == null) continue;

                    // The match uses stringExtender.WCMatch with blockName as the pattern.
                    if (stringExtender.WCMatch(block.EffectiveName(tr), blockName))
                        result.Add(blockId);
                }
                tr.Commit();
            }
            return result;
        }


        // Takes ObjectIdCollection of BlockReferences
        // Returns a list with the Tags and values as KeyValuePairs
        public static List<BM.Model.BM_ReferenceDTO> Read(ObjectIdCollection blocks)
        {
            // A null collection gives an empty list rather than an error.
            if (blocks == null)
                return new List<BM.Model.BM_ReferenceDTO>();
            var list = new List<BM.Model.BM_ReferenceDTO>();
            var tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            using (tr)
            {
                // Reads under this transaction, which is committed and disposed before the list is
                // returned.
                list = Read(blocks, tr);
                tr.Commit();
            }

            return list;
        }

        public static List<BM.Model.BM_ReferenceDTO> Read(ObjectIdCollection blocks, Transaction tr)
        {
            if (blocks == null)
                return new List<BM.Model.BM_ReferenceDTO>();

            var list = new List<BM.Model.BM_ReferenceDTO>();
            foreach (ObjectId item in blocks)
            {
                // Each item has its own try, so one failure skips only that item.
                try
                {
                    var current = tr.GetObject(item, OpenMode.ForRead);
                    // Table objects are skipped before the BlockReference cast, and so are the
                    // excluded blocks the panels never show.
                    if (current is Table) continue;
                    if (current is BlockReference reference && BM_ExcludedBlocks.Has(reference)) continue;
                    // A non-block object reaches Read as null. Both the read and its fallback then
                    // throw, so the catch below skips the item.
                    var readItem = Read(current as BlockReference, tr);
                    list.Add(readItem);
                }
                catch (Exception) { continue; }
            }
            return list;
        }


        public static BM.Model.BM_ReferenceDTO Read(BlockReference block)
        {
            // Opens its own transaction. The result is taken before commit and disposal.
            var tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            using (tr)
            {
                var readBlock = Read(block, tr);
                tr.Commit();
                return readBlock;
            }
        }
        public static BM.Model.BM_ReferenceDTO Read(BlockReference block, Transaction tr)
        {
            try
            {
                var block_Name = block.EffectiveName(tr);
                // IsDynamic is always false in this path, whatever the block.
                var blockRecord = new BM.Model.BM_ReferenceDTO(block.Id.Handle.ToString(), block_Name, block.ScaleFactors.X, block.ScaleFactors.Y, block.ScaleFactors.Z, false);
                var attribs = block.AttributeCollection;
                // With no attribute collection, Attributes stays null, not empty.
                if (attribs != null)
                {
                    blockRecord.Attributes = new List<KeyValuePair<string, string>>();
                    foreach (ObjectId prop in attribs)
                    {
                        // A non-attribute entry throws on Tag, which sends the whole reference to
                        // the fallback below.
                        var attribRef = tr.GetObject(prop, OpenMode.ForRead) as AttributeReference;
                        blockRecord.Attributes.Add(new KeyValuePair<string, string>(attribRef.Tag, attribRef.TextString));
                    }
                }
                return blockRecord;
            }
            catch (Exception)
            {
                // The fallback uses block.Name, not the effective name, with scales 1,1,1 and no
                // attributes. E.g. a reference whose attribute read fails is still listed, with
                // only its handle and name.
                var blockRecord = new BM.Model.BM_ReferenceDTO(block.Id.Handle.ToString(), block.Name, 1, 1, 1, false);
                return blockRecord;
            }
        }

        /// <summary>
        /// Lists every block table record but the layouts and the excluded blocks, anonymous ones
        /// included; an exception part-way returns what was read so far.
        /// </summary>
        public List<BM.Model.BM_DefinitionDTO> GetDefinitions()
        {
            // The list is created outside the try, so definitions read before an exception are
            // still returned.
            var list = new List<BM.Model.BM_DefinitionDTO>();
            try
            {
                var db = Application.DocumentManager.MdiActiveDocument.Database;
                var tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    var blockTable = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    foreach (ObjectId blockId in blockTable)
                    {
                        var record = (BlockTableRecord)tr.GetObject(blockId, OpenMode.ForRead);
                        if (BM_ExcludedBlocks.Has(record)) continue;
                        var block = Read(record);
                        list.Add(block);
                    }
                    tr.Commit();
                }
            }
            catch (Exception e) { ZWPrinter.Print(e); }
            return list;
        }

        public static BM.Model.BM_DefinitionDTO Read(BlockTableRecord block)
        {
            // The name comes from EffectiveName() without a transaction.
            return new BM.Model.BM_DefinitionDTO(block.Handle.ToString(), block.EffectiveName(), block.Explodable);
        }
    }
}
