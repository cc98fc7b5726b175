/*
 * Checks the statuses ToggleBlurSwitch.Switch returns, first against a camera service process and
 * then against a one-shot pipe server on a thread. The server thread reads one request, then
 * answers with a scripted line or, for null, closes without one.
 */
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using BlurSwitchCS.Stubs;
using Xunit;
using static BlurSwitchCS.ToggleBlurSwitch;

namespace BlurSwitchCS.Tests
{
    public class ToggleBlurSwitchTests
    {
        [Fact]
        public void SwitchTogglesBlurAndReportsAnAbsentService()
        {
            Process service = Process.Start("dotnet", typeof(CameraService).Assembly.Location);
            try
            {
                // The service starts with blur false, so these two toggles report on, then off.
                Assert.Equal(STATUS_SET_BLUR_ON_OK, Switch());
                Assert.Equal(STATUS_SET_BLUR_OFF_OK, Switch());
            }
            finally
            {
                service.Kill();
                // Once the process has exited, OpenAsync's 2000 ms connect times out, which gives
                // the connect error asserted below.
                service.WaitForExit();
            }
            Assert.Equal(STATUS_CONNECT_SVR_ERR, Switch());
        }

        [Theory]
        [InlineData("{\"Result\":\"BlurError\"}", STATUS_SET_FEATURE_ERR)]
        [InlineData("{\"Result\":\"Blurry\"}", STATUS_RETURN_ERR)]
        [InlineData("{}", STATUS_RETURN_ERR)]
        [InlineData(null, STATUS_SVR_REPOND_ERR)]
        public void SwitchMapsTheReply(string reply, int status)
        {
            // Not on the thread pool, where it could queue behind Switch's own work.
            Thread responder = new Thread(() =>
            {
                using (NamedPipeServerStream server = new NamedPipeServerStream(CameraService.PipeName))
                {
                    server.WaitForConnection();
                    new StreamReader(server).ReadLine();
                    // Closing without an answer makes the client read null and mark the response
                    // Failure.
                    if (reply != null)
                    {
                        new StreamWriter(server) { AutoFlush = true }.WriteLine(reply);
                    }
                }
            });
            responder.Start();
            Assert.Equal(status, Switch());
            responder.Join();
        }
    }
}
