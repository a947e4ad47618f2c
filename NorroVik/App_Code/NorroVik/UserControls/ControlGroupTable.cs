/*
 * Renders a table with one row per metadata group, each row holding a FieldValueGroupCtrl that the
 * populator fills. MetaDatas, MetaDataGroups and Populator are set before CreateControls. The
 * lookups and value methods then search the created group controls in row order, so before
 * CreateControls they find nothing. Values flow from a record into customizable fields, and from
 * each field control that is found back into a record.
 */
using System.Data;
using System.Web;
using System.Web.SessionState;
using MiveRa.BLL;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using MiveRa.Utils;

namespace NorroVik.UserControls
{
	/// <summary>
	/// Control to render a table that include a group of "ValueGroupCtrl"
	/// </summary>
	public class ControlGroupTable : Table
	{
		MetaDatas _metaDatas;
		MetaDataGroups _groups;
		IFieldValueGroupPopulater _populator;
		/// <summary>
		/// Filled by CreateControls in row order, and every lookup below walks it.
		/// </summary>
		List<FieldValueGroupCtrl> _groupCtrlList = new List<FieldValueGroupCtrl>();

		public ControlGroupTable()
		{
		}

		public void CreateControls()
		{
			foreach (MetaDataGroup group in _groups)
			{
				TableRow row = new TableRow();
				TableCell cell = new TableCell();
				FieldValueGroupCtrl fldValGrpCtrl = new FieldValueGroupCtrl();
				fldValGrpCtrl.TitleCssClass = "Group_Title";
				fldValGrpCtrl.FieldNameCssClass = "Group_FieldName";
				fldValGrpCtrl.Width = new Unit(100, UnitType.Percentage);
				_populator.PopulateGroup(fldValGrpCtrl, group);
				cell.Controls.Add(fldValGrpCtrl);
				row.Cells.Add(cell);
				Rows.Add(row);				
				_groupCtrlList.Add(fldValGrpCtrl);
			}
		}

		public MetaDatas MetaDatas { set { _metaDatas = value; } }
		public MetaDataGroups MetaDataGroups { set { _groups = value; } }
		public IFieldValueGroupPopulater Populator { set { _populator = value; } }

		#region Control Getters and Setters

		public FieldValueCtrl GetFieldValueCtrl(string fieldName)
		{
			return GetFieldValueCtrl(_metaDatas.GetByFieldName(fieldName));
		}

		public FieldValueCtrl GetFieldValueCtrl(MetaData m)
		{
			// The first group control that holds the metadata wins. The result is null when no
			// group has it.
			foreach (FieldValueGroupCtrl groupCtrl in _groupCtrlList)
			{
				FieldValueCtrl fCtrl = groupCtrl.GetFieldValueCtrl(m);
				if (fCtrl != null)
					return fCtrl;
			}
			return null;
		}

		public UserSelectCtrl GetUserSelectCtrl()
		{
			// Returns the first group's user select control, or null when no group has one.
			foreach (FieldValueGroupCtrl groupCtrl in _groupCtrlList)
			{
				if (groupCtrl.UserSelectCtrl != null)
					return groupCtrl.UserSelectCtrl;
			}
			return null;
		}

		public void SetSelectedValue(string fieldName, IDName value)
		{
			MetaData meta = _metaDatas.GetByFieldName(fieldName);
			// An unknown field name is ignored and changes nothing.
			if (meta == null)
			{
				return;
			}
			FieldValueCtrl fCtrl = GetFieldValueCtrl(meta);			
			fCtrl.SetValue(FieldValue.From(value));
		}

		public void SetDropListValues(string fieldName, IDNames items, IDName selected)
		{
			MetaData m = _metaDatas.GetByFieldName(fieldName);
			FieldValueCtrl fldValCtrl = GetFieldValueCtrl(m);
			// Items are loaded first. A null selected leaves the selection as Populate set it.
			fldValCtrl.Populate(m, items);

			if(selected != null)
				fldValCtrl.SetValue(FieldValue.From(selected));
		}

		public void SetCustomizableFieldsValueFromRecord(RecordBase rec)
		{
			foreach(MetaDataGroup grp in _groups)
			{
				foreach(MetaData m in grp)
				{
					// Only customizable fields are copied from the record. Other controls keep
					// their current values.
					if(m.Customizable)
					{
						FieldValueCtrl ctrl = GetFieldValueCtrl(m);
						ctrl.SetValue(rec.Values[m]);
					}
				}
			}
		}

		public void SetRecordValueFromCtrl(RecordBase rec)
		{
			FieldValues fieldValues = rec.Values;
			// Each metadata that has a control writes that control's value into rec.Values.
			// Rec.Values is not touched for fields without a control.
			foreach(MetaData meta in _metaDatas)
			{
				FieldValueCtrl ctrl = GetFieldValueCtrl(meta);
				if(ctrl != null)
				{
					fieldValues.AddValue(meta, ctrl.GetValue());
				}
			}
		}
		#endregion
	}
}
