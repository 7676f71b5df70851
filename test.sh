#!/usr/bin/env bash
# Builds everything and runs the tests (xunit console runner on Mono, under Xvfb for the tests that open windows).
set -euo pipefail
cd "$(dirname "$0")"
export NUGET_PACKAGES=${NUGET_PACKAGES:-$HOME/.nuget/packages}
dotnet build ShapeChef.sln -c Debug -nologo -v q -clp:ErrorsOnly
# a fresh profile: settings (the registry under Mono), licence data, logs and libraries
export HOME=$(mktemp -d)
runner=$(ls "$NUGET_PACKAGES"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
xvfb-run -a mono "$runner" tests/ShapeChef.Tests/bin/Debug/net48/ShapeChef.Tests.dll -parallel none -noshadow
