/*
 * Carries the outcome of a selected-model request: a success flag, any exception and the returned
 * Model.
 */
using System;
using ModelLib.GenericModel;
using UseCase.Boundary.Requests;

namespace AirWare.UI.Requests
{
    internal class GetSelectedModelRequest : IGetSelectedModel
    {
        public bool DidSucceed { get; set; }
        public Exception Error { get; set; }
        public Model SelectedAircraftModel { get; set; }

    }
}
