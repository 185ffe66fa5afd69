#if CLASSIC
using Exception = System.Exception;
#else
using ZwSoft.ZwCAD.Runtime;
#endif

using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZWLibrary;

namespace ZWToolbox
{
	public class AppendEntToGroup_cmd : GroupManipulation_cmd
	{
		public static void Run(ObjectIdCollection groups)
		{
			new AppendEntToGroup_cmd() { _groups = groups }.Select(ZWToolboxText.Get("IDS_SelectEntitiesToAppendToGroup"));
		}

		protected override void Evaluate()
		{
			foreach (ObjectId groupId in _groups)
			{
				Transaction transaction= ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
				using (transaction)
				{
					try
					{
						Group group = (Group)transaction.GetObject(groupId, OpenMode.ForWrite);
						group.Append(_items);
						transaction.Commit();
					}
					catch (System.Exception e)
					{
						ZWPrinter.Print(e);
					}
				}
			}
		}
	}
}
