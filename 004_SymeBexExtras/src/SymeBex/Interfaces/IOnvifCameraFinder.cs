/*
 * A contract for a search that raises CameraFound for each camera and SearchComplete at the end.
 */
using System;

namespace SymeBex.Extras.Interfaces
{
    public interface IOnvifCameraFinder
    {

        event EventHandler <IOnvifCamera> CameraFound;

        event EventHandler SearchComplete;

        void StartSearch();

    }
}
