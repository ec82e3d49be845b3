using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace UploadMaterialInformation
{
    /// <summary>
    /// The members of the shared DB class that only the materials/package program calls.
    /// </summary>
    public partial class DB
    {
        /// <summary>
        /// Runs the statements on one connection in one transaction, as ExecuteSqlTran_1 does.
        /// </summary>
        public Boolean ExecuteSqlTran(List<string> SQLStringList)
        {
            return ExecuteSqlTran_1(new ArrayList(SQLStringList));
        }

        /// <summary>
        /// Ends the grid's edit and writes the changed rows of dt to the table that sql selects;
        /// the select only needs to give the schema.
        /// </summary>
        public void SaveDgvChg(String sql, DataTable dt, DataGridView dgv)
        {
            dgv.EndEdit();
            if (dgv.DataSource != null && dgv.BindingContext != null)
            {
                dgv.BindingContext[dgv.DataSource, dgv.DataMember].EndCurrentEdit();
            }
            using (SqlConnection sqlConnection = new SqlConnection(connectionString))
            {
                SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sql, sqlConnection);
                SqlCommandBuilder sqlCommandBuilder = new SqlCommandBuilder(sqlDataAdapter);
                sqlDataAdapter.Update(dt);
            }
        }
    }
}
