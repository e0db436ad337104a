LIB = stubs/lib
SO = mkdir -p $(LIB) && gcc -shared -fPIC -o $@ $<
XVFB = xvfb-run -a -s "-screen 0 1024x768x24 -noreset"

build: $(LIB)/libKernel32.so $(LIB)/libUser32.so $(LIB)/libfixparam.so
	dotnet build tests
	dotnet build UseDLL/example

$(LIB)/libKernel32.so: stubs/kernel32.c
	$(SO) -ldl
$(LIB)/libUser32.so: stubs/user32.c
	$(SO) -lX11
$(LIB)/libfixparam.so: stubs/fixparam.c
	$(SO)

test: build
	LD_LIBRARY_PATH=$(CURDIR)/$(LIB) $(XVFB) dotnet test tests --no-build
