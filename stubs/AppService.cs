// Stand-in for the Windows app service API and ValueSet: a connection reaches CameraService over a named pipe.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text.Json;
using System.Threading.Tasks;
using BlurSwitchCS.Stubs;
using Windows.Foundation.Collections;

namespace Windows.Foundation.Collections
{
    public class ValueSet : Dictionary<string, object>
    {
    }
}

namespace Windows.ApplicationModel.AppService
{
    public enum AppServiceConnectionStatus
    {
        Success,
        AppServiceUnavailable
    }

    public enum AppServiceResponseStatus
    {
        Success,
        Failure
    }

    public class AppServiceResponse
    {
        public AppServiceResponseStatus Status { get; set; }
        public ValueSet Message { get; set; } = new ValueSet();
    }

    public class AppServiceConnection : IDisposable
    {
        private NamedPipeClientStream pipe = new NamedPipeClientStream(CameraService.PipeName);

        /// <summary>
        /// Ignored here, as the pipe name is fixed; Windows uses this with PackageFamilyName to
        /// locate the service.
        /// </summary>
        public string AppServiceName { get; set; }
        public string PackageFamilyName { get; set; }

        public async Task<AppServiceConnectionStatus> OpenAsync()
        {
            try
            {
                // Well under Switch's 5000 ms wait, so an absent service is not a timeout.
                await pipe.ConnectAsync(2000);
            }
            catch (TimeoutException)
            {
                return AppServiceConnectionStatus.AppServiceUnavailable;
            }
            return AppServiceConnectionStatus.Success;
        }

        public async Task<AppServiceResponse> SendMessageAsync(ValueSet message)
        {
            await new StreamWriter(pipe) { AutoFlush = true }.WriteLineAsync(JsonSerializer.Serialize(message));
            string line = await new StreamReader(pipe).ReadLineAsync();
            AppServiceResponse response = new AppServiceResponse();
            if (line == null)
            {
                response.Status = AppServiceResponseStatus.Failure;
                return response;
            }
            foreach (KeyValuePair<string, JsonElement> entry in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(line))
            {
                // Values all arrive as strings here; a Windows ValueSet keeps the types the
                // service sent.
                response.Message.Add(entry.Key, entry.Value.ToString());
            }
            return response;
        }

        public void Dispose()
        {
            pipe.Dispose();
        }
    }
}

namespace System
{
    public static class WindowsRuntimeSystemExtensions
    {
        public static Task<T> AsTask<T>(this Task<T> task)
        {
            return task;
        }
    }
}
