/*
 * Declares the COM-visible contract, with a fixed interface GUID, that COM clients use on the
 * KNmInome class. It covers choosing the service host, program login, a generic call, reading the
 * server date, SQL execution and several operations that each take an input array and return an
 * output array with error text.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmInomeBD
{
    [Guid("745329A5-52EF-4B77-B16B-A6DB84B0E133")]
    [ComVisible(true)]
    public interface IKNmInome
    {
        /// <summary>
        /// Must be called before any other member, because the implementing class builds the
        /// service channel here and forwards every other call through it.
        /// </summary>
        void Set_Appserver(string pServidor, string pPuerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int procesar(object pDataIn, out object pDataOut, out string pStError);
        int progreso(object pDataIn, out object pDataOut, out string pStError);
        int ConsultaEstado(object pDataIn, out object pDataOut, out string pStError);
        int LeerInfoGeneral(object pDataIn, out object pDataOut, out string pStError);
        int GuardaInfoGeneral(object pDataIn, out object pDataOut, out string pStError);
    }
}
