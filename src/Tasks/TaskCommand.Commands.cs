/*
 * Routes each command of a CommandCollection message to the camera, image or clock helper whose
 * method name matches the command name, and sends back the collected responses. RunCommands
 * receives RunHelper as a callback that takes a command name and a lookup from parameter key to
 * value. RunHelper converts the values it needs and calls the matching helper.
 */
using System;
using Braroro.Elvovia.TC.Libs.DataModels;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Tasks
{
    public partial class TaskCommand
    {
        /// <summary>
        /// Answers a CommandCollection message: each command runs the camera, image and clock helper that its
        /// Name names, and all responses go out as one collection.
        /// </summary>
        private void StartTaskCommand(string message)
        {
            // Passing RunHelper means the names this task accepts are exactly the cases of its
            // switch.
            CommandResponseCollection responses = RunCommands(message, RunHelper);
            SendOrStoreCommandResponse(responses);
        }

        /// <summary>
        /// Calls the helper named by name with its arguments read by parameter name; null for a
        /// name that is no helper of this task.
        /// </summary>
        private object RunHelper(string name, Func<string, object> parameter)
        {
            // Convert.ToInt32 turns "5" or a long 5 into 5 and rounds a double half to even, so
            // 2.5 gives 2. It gives 0 for null and throws on text that is no number.
            int Int(string key) => Convert.ToInt32(parameter(key));
            string Text(string key) => Convert.ToString(parameter(key));

            // Cases are named with nameof, so renaming a helper renames its command too. Arguments
            // are converted before the helper runs, so a bad value in any one of them throws and
            // the helper is not called. An unknown name gives null rather than throwing.
            return name switch
            {
                nameof(SetDisableDetection) => SetDisableDetection(Int("cameraNumber"), Int("cameraDetectionState")),
                nameof(GetDisableDetection) => GetDisableDetection(Int("cameraNumber")),
                nameof(GetBaselineImageStatus) => GetBaselineImageStatus(Int("cameraNumber")),
                nameof(GetCameraImageFormatsSupported) => GetCameraImageFormatsSupported(Int("cameraNumber")),
                nameof(GetCameraNameLabel) => GetCameraNameLabel(Int("cameraNumber")),
                nameof(SetCameraNameLabel) => SetCameraNameLabel(Int("cameraNumber"), Text("cameraNameLabel")),
                nameof(GetMaximumCameraCount) => GetMaximumCameraCount(),
                nameof(SetImageZoneNumber) => SetImageZoneNumber(Int("imageZoneNumber")),
                nameof(GetImageZoneNumber) => GetImageZoneNumber(),
                nameof(SetImageType) => SetImageType(Int("imageType")),
                nameof(GetImageType) => GetImageType(),
                nameof(SetImageOverlayType) => SetImageOverlayType(Int("imageOverlayType")),
                nameof(GetImageOverlayType) => GetImageOverlayType(),
                nameof(SetImageQuality) => SetImageQuality(Int("imageQuality")),
                nameof(GetImageQuality) => GetImageQuality(),
                nameof(SetCameraImageFormat) => SetCameraImageFormat(Int("imageFormat")),
                nameof(GetCameraImageFormat) => GetCameraImageFormat(),
                nameof(SetDateAndTime) => SetDateAndTime(Int("globalTime"), Int("controllerStandardTimeZone"), Int("controllerLocalTime")),
                nameof(GetDateAndTime) => GetDateAndTime(),
                nameof(SetDaylightSavingTimeMode) => SetDaylightSavingTimeMode(Int("globalDaylightSaving")),
                nameof(GetDaylightSavingTimeMode) => GetDaylightSavingTimeMode(),
                _ => null
            };
        }
    }
}
