/*
 * Sends one toggle request to a packaged app service and turns every outcome into an integer
 * status code. Switch opens the connection and waits up to five seconds for it to open, then up to
 * five more for the reply. It maps the reply's "Result" string onto the constants below. Each
 * failure stage has its own code, and any thrown exception becomes STATUS_EXCEPTION.
 */
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.AppService;
using Windows.Foundation.Collections;

namespace BlurSwitchCS
{
    public class ToggleBlurSwitch
    {
        /// <summary>
        /// Only 10000 and 10001 mean the toggle went through; they tell which state the service
        /// reported back.
        /// </summary>
        public const int STATUS_SET_BLUR_OFF_OK = 10000;
        public const int STATUS_SET_BLUR_ON_OK = 10001;
        public const int STATUS_SET_FEATURE_ERR = 10002;
        public const int STATUS_RETURN_ERR = 10003;
        public const int STATUS_EXCEPTION = 10005;
        public const int STATUS_OPEN_TIMEOUT = 10006;
        public const int STATUS_MESSAGE_TIMEOUT = 10009;
        public const int STATUS_CONNECT_SVR_ERR = 10007;
        public const int STATUS_SVR_REPOND_ERR = 10008;

        public static int Switch()
        {
            try
            {
                using(AppServiceConnection connection = new AppServiceConnection())
                {

                    connection.AppServiceName = "Evritra.CameraControlBackgroundService";
                    connection.PackageFamilyName = "E0469640.SmartAppearance_5grkq8ppsgwt4";
                    Task<AppServiceConnectionStatus> service_status = connection.OpenAsync().AsTask();
                    // Wait blocks the calling thread and returns false after 5000 ms; the pending
                    // open is then abandoned as the using block disposes the connection.
                    if (!service_status.Wait(5000))
                    {
                        return STATUS_OPEN_TIMEOUT;
                    }

                    if (service_status.Result != AppServiceConnectionStatus.Success)
                    {
                        return STATUS_CONNECT_SVR_ERR;
                    }
                    ValueSet value = new ValueSet();
                    value.Add("Key", "ToggleBlurSwitch");
                    Task<AppServiceResponse> response = connection.SendMessageAsync(value).AsTask();
                    // Same five-second limit as the open, counted separately, so a call can block
                    // for about ten seconds in all.
                    if (!response.Wait(5000)) {
                        return STATUS_MESSAGE_TIMEOUT;
                    }
                    AppServiceResponse results = response.Result;

                    if (results.Status != AppServiceResponseStatus.Success)
                    {
                        return STATUS_SVR_REPOND_ERR;
                    }
                    if (!results.Message.ContainsKey("Result"))
                    {
                        return STATUS_RETURN_ERR;
                    }
                    // The as cast yields null for a non-string value, so such replies end at
                    // STATUS_RETURN_ERR like empty ones.
                    string result = results.Message["Result"] as string;

                    if (String.IsNullOrEmpty(result))
                    {
                        return STATUS_RETURN_ERR;
                    }

                    switch (result)
                    {
                        case "BlurOff":
                            return STATUS_SET_BLUR_OFF_OK;
                        case "BlurOn":
                            
                            return STATUS_SET_BLUR_ON_OK;
                        case "BlurError":
                            return STATUS_SET_FEATURE_ERR;
                    }


                    // Reached for any other string, including case variants such as "bluron",
                    // since the switch compares exactly.
                    return STATUS_RETURN_ERR;
                }        
                

            }catch (Exception)
            {

                // Faulted tasks throw from Wait or Result, so service-side failures can also end
                // here.
                return  STATUS_EXCEPTION;
            }
 
        }
    }
}
