// Stand-in for the Kactus application server (service IKNmNprnoWCF), which can't be had here.
// It hosts the contract of src/Connected_Services/ServiceReference/Reference.cs over net.tcp and answers
// each call from what it receives; it keeps data packets in memory, and no database stands behind it.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using AppServerBridge.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IAppServerService
    {
        // paquetes de datos guardados por proveedor, compartidos por todas las sesiones
        static readonly ConcurrentDictionary<string, object> Paquetes = new ConcurrentDictionary<string, object>();

        // la sesion mas reciente, para que una prueba vea lo que guardo
        public static AppServerService Ultima { get; private set; }

        object[] login = null;
        public string Salidas { get; private set; }
        public object[] Empresa { get; private set; }

        public AppServerService()
        {
            Ultima = this;
        }

        public static ServiceHost Hospedar(int puerto, string servicio)
        {
            ServiceHost host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + puerto + "/" + servicio);
            host.Open();
            return host;
        }

        void ValidarLogin()
        {
            if (login == null)
                throw new FaultException("La sesion no ha ingresado: llame primero a ProgramLogin");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Usuario no informado";
                return 1;
            }
            login = pDataIN;
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ValidarLogin();
            Paquetes[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            ValidarLogin();
            object paquete;
            if (!Paquetes.TryGetValue(ProviderName, out paquete))
                throw new FaultException("No hay datos para el proveedor " + ProviderName);
            RecsOut = 1;
            return paquete;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            ValidarLogin();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            ValidarLogin();
            return string.Join(",", Paquetes.Keys.OrderBy(k => k));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            ValidarLogin();
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            ValidarLogin();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            ValidarLogin();
            if (string.IsNullOrEmpty(CommandText))
                throw new FaultException("El proveedor " + ProviderName + " no recibio comando");
            Params = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidarLogin();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidarLogin();
            Salidas = pStCodProg;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidarLogin();
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidarLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidarLogin();
            Empresa = pDataIN;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            ValidarLogin();
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }
    }
}
