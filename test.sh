#!/usr/bin/env bash
# Builds the library, its stub, the example and the tests, then runs the tests under Mono. HOME
# points at a new folder for the run, so the registry settings the tests write stay out of the
# user's own.
set -euo pipefail
cd "$(dirname "$0")"
export DOTNET_NOLOGO=1 DOTNET_CLI_TELEMETRY_OPTOUT=1
dotnet build example/Example.csproj -c Release
dotnet build tests/Abide_AddOn_API.Tests.csproj -c Release
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
home=$(mktemp -d)
trap 'rm -rf "$home"' EXIT
HOME="$home" mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
    tests/bin/Release/net48/Abide_AddOn_API.Tests.dll
