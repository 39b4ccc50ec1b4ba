/*
 * Declares the COM interface for the setup, login and utility operations of AppServerClient, apart
 * from the provider calls it gets from Midas.IAppServer. Parameters the service types as object[]
 * are typed as object here, so COM callers can pass variant arrays that the class then casts.
 */
using System;
using System.Runtime.InteropServices;


namespace AppServerBridge
{
    [ComVisible(true)]
    [Guid("D62EB61A-07DB-4ADF-8FE7-4B97080BD7FD")]
    public interface IAppServerClient
    {
        /// <summary>
        /// Must be called before any other member, since it creates the channel they all use.
        /// </summary>
        void Set_Appserver(string servidor, string servicio);

        #region ProgramLogin
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        #endregion

        #region Generic
        int Generic(object pDataIN, out object pDataOUT);
        #endregion

        #region BuscarFechaServidor
        DateTime BuscarFechaServidor();
        #endregion

        #region ActualizarSalidas
        void ActualizarSalidas(string pStCodProg);
        #endregion

        #region BuscarPathProgramaArreglo
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        #endregion

        #region GenerarRMT
        int GenerarRMT(object pDataIN);
        #endregion

        #region AsignaEmpresa
        void AsignaEmpresa(object pDataIN);
        #endregion

        #region EjecutarSQL
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        #endregion
    }
}
