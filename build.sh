#!/bin/sh
# Builds everything (the Win32 stand-in, both parts, the example host and the tests) and runs
# all tests under Xvfb. Needs the Debian packages that .ci/run installs.
set -e
cd "$(dirname "$0")"
mkdir -p stubs/bin
gcc -shared -fPIC -O2 -Wall -o stubs/bin/libwin32stub.so stubs/win32stub.c -lX11
for project in 001_Installer/Installer.csproj examples/ChartCaptureHost/ChartCaptureHost.csproj tests/ChartCapture.Tests/ChartCapture.Tests.csproj tests/Installer.Tests/Installer.Tests.csproj; do
    dotnet build "$project" -nologo -v quiet
done
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
status=0
for tests in ChartCapture.Tests Installer.Tests; do
    xvfb-run -a mono "$runner" "tests/$tests/bin/Debug/net48/$tests.dll" -parallel none -noshadow || status=1
done
exit $status
