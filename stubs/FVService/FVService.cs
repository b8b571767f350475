// Stand-in for the maker's download and update-information web service (FVService), which checks
// the licence code of the caller (naplodataprovider_pdf.cs: FileDownLoadService, FrissitInfoService).
// No licence can be checked here, so the stand-in refuses every request: it answers with a
// non-zero Status, no file and no date, which the callers treat as refusal.
using System;
using System.IO;

namespace naplodotnet.FVService
{
    public class DownloadRequest
    {
        public string RegkodMd5 { get; set; }
        public string PrgKod { get; set; }
        public DateTime? DateD2 { get; set; }
        public short Tipus { get; set; }
        public int Ev { get; set; }
        public int Licenszkod { get; set; }
    }

    public class RemoteFileInfo
    {
        public string FileName { get; set; }
        public int Status { get; set; }
        public Stream FileByteStream { get; set; }
    }

    public class FrissitInfoResponse
    {
        public int Status { get; set; }
        public DateTime UtolsoFrissitDat { get; set; }
        public string FrissitesSzoveg { get; set; }
    }

    public interface IFVService
    {
        RemoteFileInfo DownloadFile(DownloadRequest request);
        FrissitInfoResponse FrissitInfo(DownloadRequest request);
    }

    public class FVServiceClient : IFVService
    {
        /// <summary>Status of every answer: the licence is not accepted.</summary>
        public const int Elutasitva = -1;

        public RemoteFileInfo DownloadFile(DownloadRequest request)
        {
            return new RemoteFileInfo() { FileName = string.Empty, Status = Elutasitva, FileByteStream = null };
        }

        public FrissitInfoResponse FrissitInfo(DownloadRequest request)
        {
            return new FrissitInfoResponse() { Status = Elutasitva, UtolsoFrissitDat = DateTime.MinValue, FrissitesSzoveg = string.Empty };
        }
    }
}
