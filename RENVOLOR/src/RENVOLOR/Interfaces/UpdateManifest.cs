/*
 * A JSON-bound manifest whose version, build and files keys map to a version string, a build
 * string and an UpdateFile list.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace RENVOLOR.Interfaces;

internal sealed record UpdateManifest( [property: JsonPropertyName( "version" )] string Version, [property: JsonPropertyName( "build" )] string Build, [property: JsonPropertyName( "files" )] List<UpdateFile> Files );
