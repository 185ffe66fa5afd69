/*
 * Command ZWNesting:Entity: after the base licence check passes, the user picks one entity and its
 * nesting parameters are written to its extended data. Run calls Initialize and goes on to
 * evaluate only when it returns ErrorStatus.OK.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Runtime;

namespace ZWNesting
{
    /// <summary>
    /// команда задания параметров объекта.
    /// </summary>
    public class ZWNesting_Entity_cmd:ZWNesting_cmd_base
    {
        ZwSoft.ZwCAD.DatabaseServices.ObjectId _id;

        /// <summary>
        /// Вход команды.
        /// </summary>
        [CommandMethod("ZWNesting:Entity")]
        public static void Run()
        {
            var cmd = new ZWNesting_Entity_cmd();
            if (cmd.Initialize() == ErrorStatus.OK)
            {
                cmd.evaluate();
            }
        }
        /// <summary>
        /// Имя лицензии
        /// </summary>
        /// <returns></returns>
        protected override string cmdName()
        {
            // Returned as the licence name, and it matches the name in the CommandMethod
            // attribute.
            return "ZWNesting:Entity";
        }
        /// <summary>
        /// Выполнение команды.
        /// </summary>
        private void evaluate()
        {
            if (!_id.IsValid)
                return;

            // Writes 3 copies with rotation allowed.
            ZWNesting_Entity.SaveParameters(_id, 3, true);
        }

        /// <summary>
        /// Инициализация параметров выполнения команды.
        /// </summary>
        /// <returns>Error</returns>
        protected override ErrorStatus Initialize()
        {
            //Не запускать при неактивированной лицензии
            var err=base.Initialize();
            if(err!=ErrorStatus.OK )
            {
                // Only a missing licence function shows the no-licence notice, and other errors
                // return without a message.
                if(err==ErrorStatus.NoLicenseFunction )
                {
                    ZWToolbox.NoLicense.Run();
                }
                return err;
            }
            var result = Application.DocumentManager.MdiActiveDocument.Editor.GetEntity(Texts.get("IDS_Entity_cmd_Select"));
            // A cancelled or failed pick returns NotThatKindOfClass, so Run skips evaluate.
            if (result.Status != PromptStatus.OK)
                return ErrorStatus.NotThatKindOfClass;

            _id = result.ObjectId;

            return ErrorStatus.OK;
        }
    }
}
