/*
 * An uploader contract: Init, a manual asynchronous upload that returns success, and queries for
 * last upload time, status text, connection type, pending count, a settable busy flag and the best
 * connection type.
 */
using static Miberio.Services.NetworkSevice;
using System;
using System.Threading.Tasks;

namespace Miberio
{
    public interface IUploaderService
    {


        void Init();
        Task<bool> ManualUpload();
        DateTime LastUploadOn();
        String CurrentStatus();
        String CurrentConnectionType();

        bool IsBusy { get; set; }
        int CurrentUploadCount();
        BestConnectionType BestConnectionType { get;  }
    }
}
