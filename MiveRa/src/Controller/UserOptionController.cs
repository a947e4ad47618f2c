/*
 * Reads and stores settings for the current user: general options, the visible and hidden columns
 * of the bug, feature and task lists, password changes and user details. Each switch sends Bug,
 * Feature and Task to their own data access calls. When reading, any other list type falls back to
 * the bug lists, while saving with another type writes nothing.
 */
using MiveRa.BLL;
using MiveRa.UI;
using MiveRa.Utils;

namespace MiveRa.Controller
{
	/// <summary>
	/// Summary description for UserOptionController.
	/// </summary>
	public class UserOptionController : ViewController
	{
		public UserOptionController()
		{
		}

		public void SaveUserOption()
		{
			UserOption option = UserState.CurUserOption;
			DataAccess.SetUserOption(UserState.CurUser.ID, option);
		}

		public GridColumns GetVisibleColumns(EnumListType ListType)
		{
			long UserID = UserState.CurUser.ID;
			switch(ListType)
			{
				case EnumListType.Bug:
					return DataAccess.GetUserVisibleBugColumns(UserID);
				case EnumListType.Feature:
					return DataAccess.GetUserVisibleFeatureColumns(UserID);
				case EnumListType.Task:
					return DataAccess.GetUserVisibleTaskColumns(UserID);
			}
			return DataAccess.GetUserVisibleBugColumns(UserID);
		}

		public IDNames GetInvisibleColumns(EnumListType ListType)
		{
			long UserID = UserState.CurUser.ID;
			switch(ListType)
			{
				case EnumListType.Bug:
					return DataAccess.GetUserInvisibleBugColumns(UserID);
				case EnumListType.Feature:
					return DataAccess.GetUserInvisibleFeatureColumns(UserID);
				case EnumListType.Task:
					return DataAccess.GetUserInvisibleTaskColumns(UserID);
			}
			return DataAccess.GetUserInvisibleBugColumns(UserID);
		}

		public void SaveVisibleColumns(GridColumns cols, EnumListType ListType)
		{
			// Copies the field ID, width, wrap and alignment of each grid column into the array,
			// keeping the grid's order.
			SVisibleColumn[] Columns = new SVisibleColumn[cols.Count];
			for(int i = 0; i < cols.Count; i ++)
			{
				Columns[i].SysFldID = cols[i].FieldID;
				Columns[i].nWidth = cols[i].Width;
				Columns[i].bWrap = cols[i].Wrap;
				Columns[i].sAlign = cols[i].Align;
			}
			long UserID = UserState.CurUser.ID;
			switch(ListType)
			{
				case EnumListType.Bug:
					DataAccess.InsertUserVisibleBugColumns(UserID, Columns);
					break;
				case EnumListType.Feature:
					DataAccess.InsertUserVisibleFeatureColumns(UserID, Columns);
					break;
				case EnumListType.Task:
					DataAccess.InsertUserVisibleTaskColumns(UserID, Columns);
					break;
			}
		}

		public bool ChangePassword(string strOldPwd, string strNewPwd, string strConfirmPwd)
		{
			// Returns false without changing anything when the confirmation differs, and also when
			// the old password does not match the stored encoded bytes.
			if(strNewPwd != strConfirmPwd)
			{
				return false;
			}
			User user = UserState.CurUser;
			byte[] oldPasswordBuffer = _da.GetUserPassword(user.LoginName);

			PasswordEncoder encoder = new PasswordEncoder();
			if(encoder.CheckPassord(strOldPwd, oldPasswordBuffer) == false)
			{
				return false;
			}
			// Runs only after both checks pass, for the current user's ID.
			DataAccess.UpdatePassword(user.ID, strNewPwd);
			return true;
		}

		public void UpdateUserInfo(MiveRa.BLL.User user)
		{
			DataAccess.UpdateUser(user);
		}
	}
}
