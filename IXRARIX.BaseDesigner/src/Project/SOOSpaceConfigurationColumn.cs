/*
 * Describes one configurable column of a space grid by wrapping a WinForms DataGridViewColumn.
 * Name, header, width and fill weight pass straight through to that column. Setting
 * SOODataColumnType to a different type replaces it with a new checkbox or text column that copies
 * most settings, so callers must fetch it again with GetDataGridViewColumn. All cell values are
 * strings, with checkboxes storing "true" or "false", and GetDataColumn builds the matching string
 * DataColumn.
 */
using IXRARIX.Common;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Data.OleDb;

namespace IXRARIX.BaseDesigner.Project
{
    public class SOOSpaceConfigurationColumn : ISOOSpaceConfigurationColumn
    {
        private IXRARIX.Project.SOODataColumnType sooDataColumnType;
        /// <summary>
        /// Every passthrough property reads and writes whichever column object is current.
        /// </summary>
        private DataGridViewColumn dataGridViewColumn; //this can change if sootype changes

        public const float DEFAULT_CHECK_FILL_WEIGHT = 2.7f;
        public const float DEFAULT_TEXT_FILL_WEIGHT = 4.5f;
        public const int CHECK_MIN_WIDTH = 15;
        public const int TEXT_MIN_WIDTH = 25;

        /// <summary>
        /// Text columns limit typed input to 24 characters.
        /// </summary>
        private const int MAX_INPUT_LENGTH = 24;
        /**********************************IMPORT WARNING*****************
         * Only add additional members to this class (DO NOT RENAME!)
         * Only add additional properties, do not remove any existing (DO NOT RENAME!) 
         *****************************************************************/

        
        public string DefaultValue
        {
            // "false" matches the FalseValue given to checkbox columns.
            get
            {
                if (this.sooDataColumnType == IXRARIX.Project.SOODataColumnType.CheckBox)
                {
                    return "false";
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        
        public float FillWeight 
        {
            get
            {
                return this.dataGridViewColumn.FillWeight;
            }
            set
            {
                this.dataGridViewColumn.FillWeight = value;
            }
        } 

        public string HeaderText
        {
            get
            {
                return this.dataGridViewColumn.HeaderText;
            }
            set
            {
                this.dataGridViewColumn.HeaderText = value;
            }
        } 

        public string Name 
        {
            get
            {
                return this.dataGridViewColumn.Name;
            }
            set
            {
                this.dataGridViewColumn.Name = value;
            }
        } 

        public IXRARIX.Project.SOODataColumnType SOODataColumnType
        {
            get
            {
                return this.sooDataColumnType;
            }
            // Setting the same type keeps the current column object.
            set
            {
                if (value != this.sooDataColumnType)
                {
                    //change column type here
                    DataGridViewColumn newdgvColumn;

                    // Fill weight and minimum width are copied from the old column rather than
                    // reset to the checkbox defaults. Width is not copied, so the new column
                    // starts at its default width.
                    if (value == IXRARIX.Project.SOODataColumnType.CheckBox)
                    {
                        newdgvColumn = new DataGridViewCheckBoxColumn();
                        ((DataGridViewCheckBoxColumn)newdgvColumn).FalseValue = "false";
                        ((DataGridViewCheckBoxColumn)newdgvColumn).TrueValue = "true";

                    }
                    else
                    {
                        newdgvColumn = new DataGridViewTextBoxColumn();
                        ((DataGridViewTextBoxColumn)newdgvColumn).MaxInputLength = MAX_INPUT_LENGTH; 
                    }
                    // DataPropertyName follows Name, matching what GetDataGridViewColumn enforces.
                    newdgvColumn.DataPropertyName = this.dataGridViewColumn.Name;
                    newdgvColumn.FillWeight = this.dataGridViewColumn.FillWeight;
                    newdgvColumn.HeaderText = this.dataGridViewColumn.HeaderText;
                    newdgvColumn.Name = this.dataGridViewColumn.Name;
                    newdgvColumn.MinimumWidth = this.dataGridViewColumn.MinimumWidth;
                    newdgvColumn.ReadOnly = this.dataGridViewColumn.ReadOnly;
                    newdgvColumn.Resizable = this.dataGridViewColumn.Resizable;
                    newdgvColumn.SortMode = this.dataGridViewColumn.SortMode;
                    newdgvColumn.ValueType = typeof(string);
                   

                    // The old object is dropped; a grid that already holds it keeps showing it
                    // until the new column is added.
                    this.dataGridViewColumn = newdgvColumn;


                }
                this.sooDataColumnType = value;
            }
        } 

        public int Width
        {
            get
            {
                return this.dataGridViewColumn.Width;
            }
            set
            {
                this.dataGridViewColumn.Width = value;
            }
        }

       /// <summary>
       /// Leaves the type field at its enum default and the column at WinForms defaults, without
       /// the fill weight, minimum width or input limit that the other constructor applies.
       /// </summary>
       public SOOSpaceConfigurationColumn()
        {
            this.dataGridViewColumn = new DataGridViewTextBoxColumn();
        }


        public SOOSpaceConfigurationColumn(IXRARIX.Project.SOODataColumnType dataColumnType, string name, string headerText = "")
        {
            this.sooDataColumnType = dataColumnType;
            if (dataColumnType == IXRARIX.Project.SOODataColumnType.CheckBox)
            {
                this.dataGridViewColumn = new DataGridViewCheckBoxColumn();
                ((DataGridViewCheckBoxColumn)this.dataGridViewColumn).FalseValue = "false";
                ((DataGridViewCheckBoxColumn)this.dataGridViewColumn).TrueValue = "true";
                this.dataGridViewColumn.FillWeight = DEFAULT_CHECK_FILL_WEIGHT;
                this.dataGridViewColumn.MinimumWidth = CHECK_MIN_WIDTH;
            }
            else
            {
                this.dataGridViewColumn = new DataGridViewTextBoxColumn();
                this.dataGridViewColumn.FillWeight = DEFAULT_TEXT_FILL_WEIGHT;
                this.dataGridViewColumn.MinimumWidth = TEXT_MIN_WIDTH;
                ((DataGridViewTextBoxColumn)this.dataGridViewColumn).MaxInputLength = MAX_INPUT_LENGTH; 
              
            }

            this.dataGridViewColumn.DataPropertyName = name;
            this.dataGridViewColumn.HeaderText = headerText;
            this.dataGridViewColumn.Name = name;

            // New columns are editable, resizable and sorted automatically on header click.
            this.dataGridViewColumn.ReadOnly = false;
            this.dataGridViewColumn.Resizable = DataGridViewTriState.True;
            this.dataGridViewColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            this.dataGridViewColumn.ValueType = typeof(string);
        }

        public DataGridViewColumn GetDataGridViewColumn()
        {
            // Resyncs the binding with Name, so a renamed column still binds to the DataColumn of
            // the same name that GetDataColumn builds.
            this.dataGridViewColumn.DataPropertyName = this.dataGridViewColumn.Name;
            return this.dataGridViewColumn;
        }

        public DataColumn GetDataColumn()
        {
            return new DataColumn(this.Name, typeof(string));
        }

        /// <summary>
        /// Rebuilt through the constructor, so MinimumWidth, ReadOnly, Resizable and SortMode take
        /// the type defaults rather than this column's values. Only fill weight and width are
        /// copied afterwards.
        /// </summary>
        public SOOSpaceConfigurationColumn Clone()
        {
            
            SOOSpaceConfigurationColumn newColumn;


            newColumn = new SOOSpaceConfigurationColumn(this.sooDataColumnType, this.Name, this.HeaderText);

            newColumn.FillWeight = this.FillWeight;
            newColumn.Width = this.Width;
 

            return newColumn;
        }

        /// <summary>
        /// The column type is not compared, so a checkbox and a text column with the same name,
        /// header, fill weight and width are equal. Fill weight is compared as an exact float.
        /// </summary>
        public override bool Equals(object obj)
        {
            SOOSpaceConfigurationColumn sooOther = obj as SOOSpaceConfigurationColumn;
            if(sooOther == null)
            {
                return false;
            }
            return sooOther.Name == this.Name && sooOther.FillWeight == this.FillWeight && sooOther.HeaderText == this.HeaderText && sooOther.Width == this.Width;
        }

        public override int GetHashCode()
        {
            // Combines the same four values that Equals compares, so equal columns produce equal
            // hashes.
            var hashCode = -1189326445;
            hashCode = hashCode * -1521134295 + this.FillWeight.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.HeaderText);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Name);
            hashCode = hashCode * -1521134295 + this.Width.GetHashCode();
            return hashCode;
        }
    }
}
