/*
 * A read-only contract for a discovered camera's name, IP address and Onvif URI.
 */
using System;

namespace SymeBex.Extras.Interfaces
{
    public interface IOnvifCamera
    {

        string CameraName { get; }

        string IPAddress { get; }

        Uri OnvifUri { get; }

    }
}
