/*
 * Edits the allowed status changes of bug, feature or task lists as a square boolean matrix
 * indexed by position in the status list. SetWorkflow, open only to admins, turns the matrix into
 * rows of status IDs for the data layer. GetWorkflow reads each status's successors back into the
 * same matrix shape and also returns the start status.
 */
using System.Collections;
using MiveRa.BLL;
using MiveRa.UI;
using MiveRa.Utils;

namespace MiveRa.Controller
{
	/// <summary>
	/// Summary description for WorkflowController.
	/// </summary>
	public class WorkflowController : ViewController
	{
		public WorkflowController()
		{
		}

		public IDNames GetStatusList(EnumListType type)
		{
			switch(type)
			{
				case EnumListType.Bug:
					return _da.GetBugStatus();
				case EnumListType.Feature:
					return _da.GetFeatureStatus();
				case EnumListType.Task:
					return _da.GetTaskStatus();

			}
			return _da.GetBugStatus();
		}

		public bool SetWorkflow(EnumListType type, long StartID, bool[,] flow)
		{
			if(UserState.CurUser.IsAdmin == false)
			{
				throw new PrivilegeException();
			}
			IDNames statusList = GetStatusByListType(type);
			int nCount = statusList.Count;
			// Column 0 of each row holds the source status ID; column j holds the ID of status j-1
			// when that change is allowed, otherwise 0, and self-changes on the diagonal are
			// dropped. Example with statuses 10, 20, 30 and flow row 0 = {true, false, true}: the
			// row becomes {10, 0, 0, 30}.
			long[,] flowNew = new long[nCount, nCount+1];
			for(int i = 0; i < nCount; i++)
			{
				flowNew[i, 0] = statusList[i].ID;
				for(int j = 1; j < nCount+1; j ++)
				{
					long ID = statusList[j-1].ID;
					if(flow[i, j-1] && i != j-1)
					{
						flowNew[i, j] = ID;
					}
				}
			}
			return _da.SetWorkflow(type, StartID, flowNew);	
		}

		public void GetWorkflow(EnumListType type, out long StartID, out bool[, ] flow)
		{
			IDNames statusList = GetStatusByListType(type);
			int nCount = statusList.Count;
			flow = new bool[nCount, nCount];
			// Status ID 0 asks for the starting entry; its first item is the start status, or
			// StartID is 0 when there is none.
			IDNames myFlow = _da.GetWorkflow(type, 0);
			if(myFlow.Count == 0)
			{
				StartID = 0;
			}
			else
			{
				StartID = myFlow[0].ID;
			}
			Hashtable map = new Hashtable();
			for(int i = 0; i < statusList.Count; i++)
			{
				map.Add(statusList[i].ID, i);
			}

			for(int i = 0; i < nCount; i++)
			{
				myFlow = _da.GetWorkflow(type, statusList[i].ID);
				foreach(IDName next in myFlow)
				{
					// Successor IDs that are not in the current status list are skipped.
					object index = map[next.ID];
					if(index != null)
					{
						flow[i, (int)index] = true;
					}
				}
			}
		}

		private IDNames GetStatusByListType(EnumListType type)
		{
			switch(type)
			{
				case EnumListType.Bug:
					return _da.GetBugStatus();
				case EnumListType.Feature:
					return _da.GetFeatureStatus();
				case EnumListType.Task:
					return _da.GetTaskStatus();
			}

			return _da.GetBugStatus();
		}
	}
}
