/*
 * Builds a DcmParam from one DICOM dataset and produces the overlay text for the four image
 * corners. The top-left, bottom-left and top-right text comes from
 * DcmCornerInfoService.GetCornerInfo, using field-name lists that ICornerConfig, resolved from the
 * Autofac container, returns for modality "CT" and the corner key. The bottom-right text is the
 * window width/level string. Static variants take any DcmParam, the NameArr methods return only
 * the configured name lists, and each call resolves the config again.
 */
using Autofac;
using Dicom;
using System;
using System.IO;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Xml.Serialization;

namespace Melvevan.WS.Renderer
{
    public class CornerInfosModel
    {

        public DcmParam DicomParas { get; set; }


        /// <summary>
        /// Uses the *.dcm files in the folder if there are any, and otherwise every file in it.
        /// Only the first file in the listing is read, and First throws InvalidOperationException
        /// if the folder is empty.
        /// </summary>
        public CornerInfosModel(string seriesPath)
        {

            string[] filepaths = Directory.GetFiles(seriesPath, "*.dcm");
            if (filepaths.Length == 0)
            {
                filepaths = Directory.GetFiles(seriesPath);
            }
            DicomDataset dicomData = DicomFile.Open(filepaths.First()).Dataset;

            this.DicomParas = new DcmParam(dicomData);
        }

        public static String GetUpLeftInfo(DcmParam dp)
        {
            // The configuration key is always "CT", whatever modality the dataset holds.
            return DcmCornerInfoService.GetCornerInfo(Service.ContainerManager.GetContainer().Resolve<Service.ICornerConfig>().Get("CT", "LT").ToArray(), dp);
        }

        public static String GetLowLeftInfo(DcmParam dp)
        {
            return DcmCornerInfoService.GetCornerInfo(Service.ContainerManager.GetContainer().Resolve<Service.ICornerConfig>().Get("CT", "LB").ToArray(), dp);
        }

        public static String GetUpRightInfo(DcmParam dp)
        {
            return DcmCornerInfoService.GetCornerInfo(Service.ContainerManager.GetContainer().Resolve<Service.ICornerConfig>().Get("CT", "RT").ToArray(), dp);
        }

        public static String GetRBInfo(DcmParam dp)
        {
            return DcmCornerInfoService.GetWWandWLStr(dp);
        }
        /// <summary>
        /// Wraps a dataset that is already loaded, with no file access.
        /// </summary>
        public CornerInfosModel(DicomDataset dicomData)
        {
            this.DicomParas = new DcmParam(dicomData);
        }


        public String GetLTInfo()
        {
            return DcmCornerInfoService.GetCornerInfo(Service.ContainerManager.GetContainer().Resolve<Service.ICornerConfig>().Get("CT", "LT").ToArray(), this.DicomParas);
        }

        public String GetLBInfo()
        {
            return DcmCornerInfoService.GetCornerInfo(Service.ContainerManager.GetContainer().Resolve<Service.ICornerConfig>().Get("CT", "LB").ToArray(), this.DicomParas);
        }

        public String GetRTInfo()
        {
            return DcmCornerInfoService.GetCornerInfo(Service.ContainerManager.GetContainer().Resolve<Service.ICornerConfig>().Get("CT", "RT").ToArray(), this.DicomParas);
        }

        public String GetRBInfo()
        {
            return DcmCornerInfoService.GetWWandWLStr(this.DicomParas);
        }


        public static String[] GetLTNameArr()
        {
            return Service.ContainerManager.GetContainer().Resolve<Service.ICornerConfig>().Get("CT", "LT").ToArray();
        }

        public static String[] GetLBNameArr()
        {
            return Service.ContainerManager.GetContainer().Resolve<Service.ICornerConfig>().Get("CT", "LB").ToArray();
        }

        public static String[] GetRTNameArr()
        {
            return Service.ContainerManager.GetContainer().Resolve<Service.ICornerConfig>().Get("CT", "RT").ToArray();
        }

    }
}
